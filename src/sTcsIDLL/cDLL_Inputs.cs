namespace sTcsIDLL
{
    using System.Data.SqlClient;
    using System.Windows.Forms;

    public class cDLL_Inputs
    {
        public bool boEquiC;
        /// <summary>
        /// These four start null, unlike the strings below, which start empty.
        /// </summary>
        public string sCfg_C;
        public string sTubeMat;
        public string sSeries;
        public string sModel;
        /// <summary>
        /// Fixed at 70 entries, all zero until filled; index 70 or above throws.
        /// </summary>
        public float[] flCalcIn = new float[70];
        public string sShell = "";
        public string sTLength = "";
        public string sNC = "";
        public string sNC_ON = "";
        public string sNRowsC = "";
        public string sBaffles = "";
        public string sDist = "";
    }
}
