using System.Data.OleDb;

namespace clDeclare
{
    /// <summary>
    /// Dati globali della sessione (campi, perche' passati per ref)
    /// </summary>
    public class cMyGlobals
    {
        public string sExePath = "";
        public bool boDevPC = false;
        public int iUNIT;
        public string sDecSep = ".";
        public string sDecSepForbid = ",";
        public int iDecSepAscii;
        public cFluids[] E_BRINE = new cFluids[0];
        public cFluids[] E_REF = new cFluids[0];
        public float[] flEvapCheck = new float[0];
        public string[] sCoWarn = new string[0];
        public string[] sEvaWarn = new string[0];
        public string[] sFlEvWarn = new string[0];
        public cMyApp MyApp = new cMyApp();
        public bool boRDEnabled;
        public int iApp;
        public int iPVER;
        public OleDbConnection dbCN;
    }

    public class cMyApp
    {
        public int iEvaporator;
    }

    public class cFluids
    {
        public string sName;
        public float flCode;
        public short iConc;
        public float flMin;
        public float flMax;
    }

    public static class Declare
    {
        public const float flUNDEF = -1E+35f;
    }

    public class cDeclare
    {
        public enum enumApp
        {
            Evaporator = 1
        }
    }

    public class CDeclEnum
    {
        public enum eMsgType
        {
            iInfo
        }
    }
}
