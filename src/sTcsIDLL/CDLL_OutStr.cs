namespace sTcsIDLL
{
    using System.Data.SqlClient;
    using System.Windows.Forms;

    /// <summary>
    /// Every result is held as text, and each field stays null until set, so readers must tell null
    /// apart from an empty string.
    /// </summary>
    public class CDLL_OutStr
    {
        public string strResult;
        public string strModel;
        public string strErrLevel;
        public string strHTSExtSmooth;
        public string strNTubes;
        public string strBaffles;
        public string strAppType;
        public string strErr;
        public string strBrineVol;
        public string strTubeLength;
        public string strRefReserve;
        public string strRefVol;
        public string strShellIDE;
        /// <summary>
        /// strTeDewCalc and strTeDewCalcOHC are separate fields; setting one leaves the other
        /// unchanged.
        /// </summary>
        public string strTeDewCalc;
        public string strBrineFlowRate;
        public string strBrineInTemp;
        public string strBrineOutTemp;
        public string strBrineDp;
        public string strRefDp;
        public string strRefDpCondExpV;
        public string strRefMassFlow;
        public string strMinRMFRCirc;
        public string strVelRef;
        public string strGRef;
        public string strHF;
        public string strMaxVFRShell;
        public string strMinVFRShell;
        public string strBrineFreezP;
        public string strMeanHTC;
        public string strLMTD;
        public string strTeDewCalcOHC;
        public string strTRefOut;
        /// <summary>
        /// strRefDpNoDist and strRefDpDist are likewise independent of each other.
        /// </summary>
        public string strRefDpNoDist;
        public string strTeStart;
        public string strVaporInQuality;
        public string strRefDpDist;
        public string strTRefInDist;
        public string strXRefInDist;
        public string strVRefOut;
        public string strVShellCross;
        public string strReShellCross;
        public string strVShellWindow;
        public string strVShellNozzle;
        public string strRefNPasses;
        public string strBrineNPasses;
        public string strVRefVapor;
        public string strPsat;
        public string strTotalCapacity;
        public string strBrineCode;
        public string strBrineConc;
        public string strBrineMeanTemp;
        public string strBrineSpecHeat;
        public string strBrineTherCond;
        public string strBrineDens;
        public string strBrineDynVisc;
        public string strRefCode;
        public string strNomCapacity;
        public string strTeDewNom;
        public string strSuperHeat;
        public string strTcBub;
        public string strTcDew;
        public string strT_ExpV_In;
        public string strSubC;
        public string strFoulingFactorShell;
        public string strFoulingFactorTubes;
        public string strOilMF;
        public string strOilDynVisc;
    }
}
