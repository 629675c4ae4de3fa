using System;
using System.Collections.Generic;
using sTcsIDLL;

namespace Example
{
    /// <summary>
    /// Does the spreadsheet add-in's part of a session, in its order, and stops at the first error.
    /// </summary>
    internal static class Program
    {
        private static string sError = "";
        private static long lngError = 0;

        private static bool Report(string sCall)
        {
            Console.WriteLine(sCall + ": sError = \"" + sError + "\", lngError = " + lngError);
            return lngError == 0;
        }

        private static int Main()
        {
            stDLLMain dll = new stDLLMain();
            cDLL_Inputs DataIn = new cDLL_Inputs()
            {
                sSeries = "SQD", sModel = "SQD2718204-09-D001", sTubeMat = "CU", sShell = "ALL", sTLength = "ALL",
                sNC = "2", sNC_ON = "2", sNRowsC = "ALL", sBaffles = "ALL", sDist = "ALL"
            };
            float[] flIn = DataIn.flCalcIn;
            cDLL_Outputs[] DataOut = new cDLL_Outputs[1];
            List<CDLL_OutStr> sOUT = new List<CDLL_OutStr>();
            int iBest = 0;

            //  water 12 -> 7 °C, 100 kW, R134a dew 2 °C, superheat 5 K, condenser 40 °C, subcooling 3 K
            flIn[1] = 1; flIn[8] = 23; flIn[11] = 100000; flIn[12] = 12; flIn[13] = 7; flIn[14] = -1E+35f; flIn[15] = 0.00002f;
            flIn[18] = 2; flIn[19] = 5; flIn[20] = 40; flIn[21] = 3; flIn[55] = -1E+35f; flIn[57] = -1E+35f; flIn[59] = 1;

            dll.OpenSession("CUSTOMER", ref sError, ref lngError);
            if (!Report("OpenSession")) return 1;
            dll.SetApplication(1, ref sError, ref lngError);
            if (!Report("SetApplication")) return 1;
            dll.OpenDB(0, "", ref sError, ref lngError);
            if (!Report("OpenDB")) return 1;
            dll.ConvertSTEvapInput(ref flIn, "SI", ref sError, ref lngError);
            if (!Report("ConvertSTEvapInput")) return 1;
            dll.CalculateSTHEX(DataIn, ref DataOut, ref sError, ref lngError, ref iBest);
            if (!Report("CalculateSTHEX")) return 1;
            dll.FormatSTEvapOutput(DataOut, ref sOUT, ref sError, ref lngError);
            if (!Report("FormatSTEvapOutput")) return 1;
            foreach (CDLL_OutStr Result in sOUT)
            {
                Console.WriteLine(Result.strModel + ": dew " + Result.strTeDewCalc + ", capacity " + Result.strTotalCapacity +
                    ", brine dp " + Result.strBrineDp + ", refrigerant dp " + Result.strRefDp);
            }
            CRefTpOut RefOut = dll.CalcTMean(new CRefTpIn() { sCfg = "Evap", RefCode = 23, TCbub = 40, TCdew = 40, SubC = 3, TeDew = 2 },
                ref sError, ref lngError);
            if (!Report("CalcTMean")) return 1;
            Console.WriteLine("start " + RefOut.TeStart + ", mean " + RefOut.TeMean + ", dew " + RefOut.TeDew);
            dll.CloseSession(ref sError, ref lngError);
            return Report("CloseSession") ? 0 : 1;
        }
    }
}
