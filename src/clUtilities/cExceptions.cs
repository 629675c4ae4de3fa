using System;
using System.Globalization;

namespace clUtilities
{
    public static class cExceptions
    {
        public static void ManageError(string sSource, Exception ex, ref long lngError, ref string sError)
        {
            lngError = ex.HResult;
            sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", sSource);
        }

        /// <summary>
        /// Messaggio codificato: codice_valore1_valore2_unita'/
        /// (stDLLMain.GetMsg e FormatConvertMsg lo dividono su '/' e '_')
        /// </summary>
        public static string FormatMessage(string sPrevious, string sCode, object Value1, object Value2, int iUM = -999)
        {
            return sPrevious + sCode + "_" + Convert.ToString(Value1, CultureInfo.InvariantCulture) + "_" +
                Convert.ToString(Value2, CultureInfo.InvariantCulture) + "_" + iUM.ToString() + "/";
        }
    }

    public static class CMsgFixed
    {
        public static string MsgFixed(string sMsg)
        {
            return sMsg;
        }

        public static string MsgFixed(string sMsg, string sPar1, string sPar2, string sPar3, string sSource)
        {
            if (string.IsNullOrEmpty(sSource)) return sMsg;
            return sMsg + " [" + sSource + "]";
        }
    }
}
