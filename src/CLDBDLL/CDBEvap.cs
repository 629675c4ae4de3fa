using System.Data;
using System.Data.OleDb;

namespace CLDBDLL
{
    public static class CDBEvap
    {
        public static void GetModelList_E(ref DataTable myDT, string sSeries, string sNC, string sMainPath, OleDbConnection cn,
            ref long lngError, ref string sError, string sDataSource = "")
        {
            myDT = cDBDLL.Query("MODELS", dr => cDBDLL.Matches(dr, "SERIES", sSeries) && cDBDLL.Matches(dr, "NC", sNC),
                ref lngError, ref sError);
        }

        public static void GetSeriesChkVal_E(ref DataRow myDR, string sSeries, string sMainPath, OleDbConnection cn,
            ref long lngError, ref string sError, string sDataSource = "")
        {
            DataTable myDT = cDBDLL.Query("SERIESCHK", dr => cDBDLL.Matches(dr, "SERIES", sSeries), ref lngError, ref sError);
            myDR = myDT.Rows.Count > 0 ? myDT.Rows[0] : null;
        }

        public static void GetAllModelsData_E(ref DataTable myDTBase, ref DataTable myDTTube, ref DataTable myDTDist,
            ref DataTable myDTShConn, ref DataTable myDTModNotes, string sSeries, string sShell, string sNC, string sTubeLength,
            string sDist, float flLength, string sMainPath, OleDbConnection cn, ref long lngError, ref string sError,
            int plCodeCircN = -1, string sDataSource = "")
        {
            myDTBase = cDBDLL.Query("SHELLS", dr => cDBDLL.Matches(dr, "SERIES", sSeries) && cDBDLL.Matches(dr, "ID_SHELL", sShell),
                ref lngError, ref sError);
            myDTTube = cDBDLL.Query("TUBELENGTHS", dr => cDBDLL.Matches(dr, "SERIES", sSeries) && cDBDLL.Matches(dr, "LT", sTubeLength),
                ref lngError, ref sError);
            myDTDist = cDBDLL.Query("DISTRIBUTORS", dr => cDBDLL.Matches(dr, "SERIES", sSeries) && cDBDLL.Matches(dr, "NC", sNC)
                && cDBDLL.Matches(dr, "DISTR_CODE", sDist), ref lngError, ref sError);
            myDTShConn = cDBDLL.Query("SHELLCONN", dr => cDBDLL.Matches(dr, "SERIES", sSeries), ref lngError, ref sError);
            myDTModNotes = cDBDLL.Query("MODELNOTES", dr => cDBDLL.Matches(dr, "SERIES", sSeries), ref lngError, ref sError);
        }

        public static void GetCorrectiveFactors_E(bool boEvap, ref DataTable myDT, string sSeries, string sModel, string sMainPath,
            OleDbConnection cn, ref long lngError, ref string sError, string sDataSource = "")
        {
            myDT = cDBDLL.Query("CORRFACTORS", dr => cDBDLL.Matches(dr, "SERIES", sSeries)
                && (cDBDLL.Matches(dr, "MODEL", sModel) || cDBDLL.Matches(dr, "MODEL", "ALL")), ref lngError, ref sError);
        }
    }
}
