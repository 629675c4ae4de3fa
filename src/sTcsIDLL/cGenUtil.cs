namespace sTcsIDLL
{
    using clDeclare;
    using CLDBDLL;
    using clEvapDX;
    using clPhysProp;
    using clUtilities;
    using System;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;

    internal class cGenUtil
    {
        /// <summary>
        /// Never sets lngErr or sErrMsg. The development flag picks a fixed folder, otherwise the
        /// exe path is used unchanged.
        /// </summary>
        public static string SetPhysPropWorkingFolder(ref bool boDevPC, ref string sMGsExePath, ref long lngErr, ref string sErrMsg)
        {
            string sWorkingFolder = "";

            if (boDevPC)
            {
                sWorkingFolder = "D:\\0_MyFolder\\x_GIT\\smartnext\\sTcsGUI\\bin\\Debug\\Aserep";
            }
            else
            {
                sWorkingFolder = sMGsExePath;
            }
            return sWorkingFolder;
        }

        /// <summary>
        /// Expands "first/last" into first, first+2, first+4 and so on until a value reaches last.
        /// E.g. "4/10" gives 4,6,8,10, and "4/9" gives 4,6,8,10. Text without a slash gives a
        /// single value.
        /// </summary>
        public static void SplitBafString(ref float[] flBNum, string sBNum, string sDecSep, string sDecSepForbid)
        {
            float flB1 = Declare.flUNDEF;
            float flB2 = Declare.flUNDEF;
            int i = -1;

            try
            {
                string[] words = sBNum.Split('/');
                Utilities.PassStringToFloat(words.First(), sDecSep, sDecSepForbid, ref flB1);
                Utilities.PassStringToFloat(words.Last(), sDecSep, sDecSepForbid, ref flB2);

                // Any earlier contents beyond the first slot are dropped so the series is rebuilt
                // from scratch.
                if (flBNum.Length > 1)
                {
                    Array.Resize(ref flBNum, 1);
                }
                flBNum[0] = flB1;

                i = flBNum.Length;
                while (flBNum[i - 1] < flB2)
                {
                    Array.Resize(ref flBNum, i + 1);
                    flBNum[i] = flBNum[i - 1] + 2f;
                    i++;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The forbidden separator is "," when the culture uses ".", and "." for any other
        /// separator.
        /// </summary>
        public static void GetDecSep(ref string sDecSep, ref string sDecSepForbid)
        {
            sDecSep = " ";
            sDecSepForbid = " ";

            sDecSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (sDecSep == ".")
            {
                sDecSepForbid = ",";
            }
            else
            {
                sDecSepForbid = ".";
            }
        }

        public static void WriteToErrLog(string sRoutine, string sWhat)
        {
        }

        /// <summary>
        /// Codes are compared after rounding their difference to 2 decimals.
        /// </summary>
        public static bool RefrigerantIsAvailable(float flCode, cFluids[] tFluid)
        {
            bool boAvailable = false;
            int i = -1;

            for (i = 0; i < tFluid.Length; i++)
            {
                if (Math.Round(tFluid[i].flCode - flCode, 2) == 0.0)
                {
                    boAvailable = true;
                    return boAvailable;
                }
            }
            return boAvailable;
        }

        /// <summary>
        /// Only the first fluid with a matching code is checked. For concentration-dependent fluids
        /// (iConc &gt; 0), a concentration outside [flMin, flMax] gives E0005 followed by E0007 or
        /// E0006 and a false result. An unknown code replaces sError with E0004.
        /// </summary>
        public static bool BrineIsAvailable(float flCode, float flConc, cFluids[] tFluid, ref string sError)
        {
            bool boAvailable = false;
            bool boFound = false;
            int i = -1;

            for (i = 0; i < tFluid.Length; i++)
            {
                if (Math.Round(tFluid[i].flCode - flCode, 2) == 0.0)
                {
                    boFound = true;
                    if (tFluid[i].iConc > 0)
                    {
                        if (flConc < tFluid[i].flMin | flConc > tFluid[i].flMax)
                        {
                            sError = cExceptions.FormatMessage("", "E0005", null, null, -999);
                        }
                        if (flConc < tFluid[i].flMin)
                        {
                            sError = cExceptions.FormatMessage(sError, "E0007", tFluid[i].flMin, cDllConsts.flUNDEF, 25);
                            return boAvailable;
                        }
                        if (flConc > tFluid[i].flMax)
                        {
                            sError = cExceptions.FormatMessage(sError, "E0006", tFluid[i].flMax, cDllConsts.flUNDEF, 25);
                            return boAvailable;
                        }
                    }
                }
                if (boFound)
                {
                    break;
                }
            }

            if (boFound)
            {
                boAvailable = true;
            }
            else
            {
                sError = cExceptions.FormatMessage("", "E0004", null, null, -999);
            }
            return boAvailable;
        }

        public static bool CheckTubeCompatibility(string sTubeMat, float flRefCode)
        {
            bool boCompatible = true;
            string sMaterial = sTubeMat.ToUpper();

            // The material check ignores case.
            if (flRefCode == 48 && sMaterial == "CU")
            {
                boCompatible = false;
            }
            return boCompatible;
        }

        /// <summary>
        /// Keeps only entries with iErrLevel below 1 and flROUT[iCM] inside [flMin, flMax], both
        /// bounds inclusive. A lone entry skips the range check but still needs iErrLevel below 1.
        /// </summary>
        public static void DropResults(ref cDLL_Outputs[] GR, float flMin, float flMax, int iCM)
        {
            cDLL_Outputs[] grAll = new cDLL_Outputs[GR.Length];
            cDLL_Outputs[] grKept = new cDLL_Outputs[1];
            int i = -1;
            int ii = -1;

            if (GR.Length == 1)
            {
                flMin = cDllConsts.flUNDEF;
                flMax = 1E+35f;
            }

            grAll = (cDLL_Outputs[])GR.Clone();
            for (i = 0; i < grAll.Length; i++)
            {
                if (grAll[i].iErrLevel < 1 && grAll[i].flROUT[iCM] >= flMin && grAll[i].flROUT[iCM] <= flMax)
                {
                    ii++;
                    Array.Resize(ref grKept, ii + 1);
                    grKept[ii] = grAll[i];
                }
            }

            if (GR.Length > 1)
            {
                Array.Resize(ref GR, 1);
            }
            Array.Clear(GR, 0, GR.Length);

            for (i = 0; i < grKept.Length; i++)
            {
                Array.Resize(ref GR, i + 1);
                GR[i] = grKept[i];
            }
        }

        /// <summary>
        /// Removes repeated "/"-separated messages, keeping the first occurrence of each in order.
        /// E.g. "E1/E2/E1/" becomes "E1/E2/". The result always ends with "/".
        /// </summary>
        public static void ClearDuplicates(ref string sErrMsg)
        {
            string[] sParts = new string[0];
            int i = 1;

            if (string.IsNullOrEmpty(sErrMsg))
            {
                return;
            }

            // The trailing slash is dropped first, so it does not produce an empty part.
            if (sErrMsg.Substring(sErrMsg.Length - 1, 1) == "/")
            {
                sErrMsg = sErrMsg.Substring(0, sErrMsg.Length - 1);
            }

            sParts = sErrMsg.Split('/').Distinct().ToArray();
            if (sParts.Length != 0)
            {
                sErrMsg = "";
                for (i = 0; i < sParts.Length; i++)
                {
                    sErrMsg += sParts[i] + "/";
                }
            }
        }
    }
}
