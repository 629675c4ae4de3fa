using System;
using System.Data;
using CLDBDLL;
using clUtilities;

namespace CLDeliveryTime
{
    /// <summary>
    /// Ogni metodo mette boDatesOK a true quando la sua parte della configurazione
    /// non e' a consegna breve; CEvap segna le altre con "X"
    /// </summary>
    public static class CDeliveryTime
    {
        public static void FlagDelTimeBaf(float flNBaffle, float[] flNBaffleStd, ref bool boDatesOK)
        {
            if (Array.IndexOf(flNBaffleStd, flNBaffle) < 0)
                boDatesOK = true;
        }

        public static void FlagDelTimeDistr(DataRow myDTRd, ref bool boDatesOK)
        {
            if (Convert.ToInt32(myDTRd["Index"]) != 0)
                boDatesOK = true;
        }

        public static void FlagDeliveryTime(DataTable myDTModNotes, string sShellDE, string sNC, string sTubeL, string sNumRows,
            ref bool boDatesOK, string sDecSep, string sDecSepForbid, ref long lngError, ref string sError)
        {
            const string mySource = "FlagDeliveryTime";

            try
            {
                foreach (DataRow myDR in myDTModNotes.Rows)
                {
                    if (cDBDLL.Matches(myDR, "DEXT", sShellDE) && cDBDLL.Matches(myDR, "NC", sNC)
                        && cDBDLL.Matches(myDR, "ID_TUBEL", sTubeL) && cDBDLL.Matches(myDR, "NROWS", sNumRows))
                        return;
                }
                boDatesOK = true;
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
            }
        }
    }
}
