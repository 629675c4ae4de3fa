using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using clDeclare;
using CLMeasUnitSystem;
using sTcsIDLL;

// The database that OpenDB loads is one for the whole process (the OLE DB connection it stands for
// is not passed to the queries): the tests that open and close it run one after the other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace sTcsIDLL.Tests
{
    /// <summary>
    /// Starts a session behind the permit check: the steps that cInitPgm.InitPgm does after
    /// CheckPro, then the private fields of stDLLMain, as OpenSession would leave them.
    /// </summary>
    internal static class SessionHelper
    {
        public static stDLLMain Open(string sVersion = "CUSTOMER")
        {
            stDLLMain dll = new stDLLMain();
            cMyGlobals MyGlobal = new cMyGlobals();
            List<List<CUnitConversion>> psUNITS = new List<List<CUnitConversion>>();
            cInitPgm cInit = new cInitPgm();
            string sError = "";
            long lngError = 0;

            cInit.ExePath(ref MyGlobal, ref sError, ref lngError);
            cInit.GetVersionType(ref MyGlobal, sVersion, ref sError, ref lngError);
            MyGlobal.iUNIT = 0;
            cInit.GetDecSep(ref MyGlobal);
            Invoke(cInit, "SetApplicationCode", MyGlobal);
            cInit.GetFluids(ref MyGlobal, ref sError, ref lngError);
            Invoke(cInit, "GetCheckValues", MyGlobal, sError, lngError);
            Invoke(cInit, "SetWarnings", MyGlobal);
            cInit.GetAvailableUnitSystems(ref MyGlobal, ref sError, ref lngError);
            Invoke(cInit, "SetStringsForUnits", MyGlobal, psUNITS, sError, lngError);

            SetField(dll, "MyGlobal", MyGlobal);
            SetField(dll, "psUNITS", psUNITS);
            SetField(dll, "cEvap", new CEvap());
            return dll;
        }

        /// <summary>
        /// An opened session with the evaporator application and the database
        /// </summary>
        public static stDLLMain OpenEvaporator(string sVersion = "CUSTOMER")
        {
            stDLLMain dll = Open(sVersion);
            string sError = "";
            long lngError = 0;

            dll.SetApplication(1, ref sError, ref lngError);
            dll.OpenDB(0, "", ref sError, ref lngError);
            return dll;
        }

        /// <summary>
        /// An opened evaporator session on a copy of the database in which sFind is replaced by sReplace
        /// </summary>
        public static stDLLMain OpenEvaporator(string sFind, string sReplace)
        {
            stDLLMain dll = Open();
            string sFile = Path.GetTempFileName();
            string sError = "";
            long lngError = 0;

            File.WriteAllText(sFile, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "EvapDB.xml")).Replace(sFind, sReplace));
            dll.SetApplication(1, ref sError, ref lngError);
            dll.OpenDB(-1, sFile, ref sError, ref lngError);
            File.Delete(sFile);
            return dll;
        }

        /// <summary>
        /// A rating of the SQD series in the DLL's units: water 12 -> 7 °C, 100 kW, R134a dew 2 °C,
        /// superheat 5 K, condenser bubble 40 °C with 3 K subcooling; the brine flow is computed
        /// </summary>
        public static cDLL_Inputs WaterInputs(string sModel)
        {
            cDLL_Inputs DataIn = new cDLL_Inputs()
            {
                sSeries = "SQD", sModel = sModel, sTubeMat = "CU", sShell = "ALL", sTLength = "ALL",
                sNC = "2", sNC_ON = "2", sNRowsC = "ALL", sBaffles = "ALL", sDist = "ALL"
            };
            float[] fl = DataIn.flCalcIn;

            fl[1] = 1; fl[8] = 23; fl[11] = 100000; fl[12] = 12; fl[13] = 7; fl[14] = -1E+35f; fl[15] = 0.00002f;
            fl[18] = 2; fl[19] = 5; fl[20] = 40; fl[21] = 3; fl[55] = -1E+35f; fl[57] = -1E+35f; fl[59] = 1;
            return DataIn;
        }

        public static cDLL_Outputs[] Rate(stDLLMain dll, cDLL_Inputs DataIn, ref string sError, ref long lngError, ref int iBest)
        {
            cDLL_Outputs[] GR = new cDLL_Outputs[1];
            dll.CalculateSTHEX(DataIn, ref GR, ref sError, ref lngError, ref iBest);
            return GR;
        }

        public static T GetField<T>(object oTarget, string sName)
        {
            return (T)oTarget.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oTarget);
        }

        private static void SetField(object oTarget, string sName, object oValue)
        {
            oTarget.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(oTarget, oValue);
        }

        private static void Invoke(object oTarget, string sName, params object[] oArgs)
        {
            oTarget.GetType().GetMethod(sName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oTarget, oArgs);
        }
    }
}
