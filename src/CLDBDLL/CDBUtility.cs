using System;
using System.Data;
using System.Data.OleDb;

namespace CLDBDLL
{
    public static class CDBUtility
    {
        /// <summary>
        /// Un elemento di sMSG per ogni messaggio codificato di sErrMsg: il codice, il suo testo
        /// dalla tabella MESSAGES, i valori e la '/' finale, come li divide stDLLMain.GetMsg
        /// </summary>
        public static void GetMessage(ref string sErrMsg, ref string[] sMSG, string sMainPath, int iUNIT, string sDecSep,
            string sDecSepForbid, OleDbConnection cn, string sDataSource = "")
        {
            long lngError = 0;
            string sError = "";
            string[] sCoded, sParts;
            DataTable myDT;

            if (string.IsNullOrEmpty(sErrMsg)) return;

            sCoded = sErrMsg.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            Array.Resize(ref sMSG, sCoded.Length);
            for (int i = 0; i < sCoded.Length; i++)
            {
                sParts = sCoded[i].Split(new char[] { '_' }, 2);
                myDT = cDBDLL.Query("MESSAGES", dr => cDBDLL.Matches(dr, "CODE", sParts[0]), ref lngError, ref sError);
                sMSG[i] = sParts[0];
                if (myDT.Rows.Count > 0)
                    sMSG[i] += " " + Convert.ToString(myDT.Rows[0]["TEXT"]);
                if (sParts.Length > 1)
                    sMSG[i] += "_" + sParts[1];
                sMSG[i] += "/";
            }
        }
    }
}
