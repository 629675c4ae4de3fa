// The maker's database is an Access file opened through OLE DB. OLE DB is not implemented in Mono
// (new OleDbConnection() throws), so the database ships as an ADO.NET DataSet XML file,
// data\EvapDB.xml, read with DataSet.ReadXml. The connection (MyGlobal.dbCN) stays null: the
// queries of CDBEvap and CDBUtility read the tables loaded here.
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using clUtilities;

namespace CLDBDLL
{
    /// <summary>
    /// Holds the database for the whole process in dsDB. CDBEvap and CDBUtility read it through
    /// Query, so OpenStartUpConnection must have loaded it first.
    /// </summary>
    public static class cDBDLL
    {
        private static DataSet dsDB;

        /// <summary>
        /// cn is never assigned here and stays as the caller passed it. An empty sFile means
        /// data\EvapDB.xml next to the executable.
        /// </summary>
        public static void OpenStartUpConnection(ref OleDbConnection cn, ref string sError, ref long lngError, string sFile)
        {
            const string mySource = "OpenStartUpConnection";
            DataSet dsNew = new DataSet();

            try
            {
                // Cleared before loading, so a failed open never leaves an earlier database in
                // use; Query then reports E0012.
                dsDB = null;
                if (string.IsNullOrEmpty(sFile))
                    sFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "EvapDB.xml");
                if (!File.Exists(sFile))
                {
                    lngError = 500000L;
                    sError = cExceptions.FormatMessage("", "E0011", null, null);
                    return;
                }
                // ReadXml fills a separate DataSet and dsDB is set only after it returns, so a
                // file that fails to parse leaves dsDB null rather than partly loaded.
                dsNew.ReadXml(sFile);
                dsDB = dsNew;
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
            }
        }

        public static void CloseDBConn(ref OleDbConnection cn)
        {
            dsDB = null;
            cn = null;
        }

        /// <summary>
        /// Righe della tabella per cui Filter e' vero; senza database aperto e' un errore
        /// </summary>
        internal static DataTable Query(string sTable, Func<DataRow, bool> Filter, ref long lngError, ref string sError)
        {
            DataTable myDT;

            if (dsDB == null || !dsDB.Tables.Contains(sTable))
            {
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0012", null, null);
                // An empty table with the requested name, so callers that loop over its rows see
                // none; lngError tells them why.
                return new DataTable(sTable);
            }
            // Clone copies only the schema and the matching rows are then imported, so callers may
            // edit the result without changing dsDB.
            myDT = dsDB.Tables[sTable].Clone();
            foreach (DataRow myDR in dsDB.Tables[sTable].Rows)
            {
                if (Filter(myDR))
                    myDT.ImportRow(myDR);
            }
            return myDT;
        }

        /// <summary>
        /// Vero se la colonna vale sValue (come testo o come numero); "%" vale per tutti
        /// </summary>
        internal static bool Matches(DataRow myDR, string sColumn, string sValue)
        {
            double dbColumn = double.NaN, dbValue = double.NaN;
            // Invariant culture keeps "." as the decimal point whatever the thread culture.
            string sColumnValue = Convert.ToString(myDR[sColumn], CultureInfo.InvariantCulture);

            // Text match first, then a numeric match within 1E-4. Example: column 0.5 and value
            // "0.50" differ as text but match as numbers. A side left at NaN never matches,
            // because NaN never compares below 1E-4.
            if (sValue == "%" || sColumnValue == sValue) return true;
            Utilities.PassStringToDouble(sColumnValue, ".", ",", ref dbColumn);
            Utilities.PassStringToDouble(sValue, ".", ",", ref dbValue);
            return Math.Abs(dbColumn - dbValue) < 1E-4;
        }
    }
}
