namespace sTcsIDLL
{
    using System.Data.SqlClient;
    using System.Windows.Forms;

    /// <summary>
    /// String fields start null and numbers start at zero until filled.
    /// </summary>
    public class cDLL_Outputs
    {
        public bool boResult;
        public int iErrLevel;
        public int iApp;
        public long lngErr;
        public string sSeries;
        public string sModel;
        public string sCFG;
        public string sNC;
        public string sNC_ON;
        /// <summary>
        /// Fixed at 280 entries, all zero until filled; index 280 or above throws.
        /// </summary>
        public float[] flROUT = new float[280];
        public string sMargin;
        public string sTubeMaterial;
        public string sPEDcategory;
        public string sASMEmodel;
        public string sFlags;
        public string sErrMsg;
        public string sDelTime;
        /// <summary>
        /// Null until assigned; no length is fixed here.
        /// </summary>
        public string[] sMSG;
        public float flShellDE;
        public float flLength;
        public string sNRowsC;
        public string sDistr;
        public float flRefVolume;
        public float flRefReserve;
        public float flShellVolume;
        public string Conn_sTu_IN;
        public string Conn_sTu_OUT;
        public string Conn_sSh_IN;
        public string Conn_sSh_OUT;
    }
}
