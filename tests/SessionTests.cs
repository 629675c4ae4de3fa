using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using clDeclare;
using CLMeasUnitSystem;
using Xunit;

namespace sTcsIDLL.Tests
{
    public class SessionTests
    {
        [Fact]
        public void OpenSession_WithoutPermit_IsRefused()
        {
            stDLLMain dll = new stDLLMain();
            string sError = "";
            long lngError = 0;

            dll.OpenSession("CUSTOMER", ref sError, ref lngError);

            Assert.Equal(1000000L, lngError);
            Assert.StartsWith("E9997_", sError);
        }

        [Fact]
        public void Session_LoadsFluidsCheckValuesAndUnitsFromData()
        {
            stDLLMain dll = SessionHelper.Open();
            cMyGlobals MyGlobal = SessionHelper.GetField<cMyGlobals>(dll, "MyGlobal");

            Assert.Equal(new[] { "WATER", "ETHYLENE_GLYCOL", "PROPYLENE_GLYCOL", "USER_FLUID" },
                Array.ConvertAll(MyGlobal.E_BRINE, f => f.sName));
            Assert.Equal(1, MyGlobal.E_BRINE[1].iConc);
            Assert.Equal(50f, MyGlobal.E_BRINE[1].flMax);
            Assert.Contains(MyGlobal.E_REF, f => f.flCode == 48f);
            Assert.Equal(26, MyGlobal.flEvapCheck.Length);
            Assert.Equal(0.00001f, MyGlobal.flEvapCheck[0]);
            Assert.Equal(-30f, MyGlobal.flEvapCheck[10]);
            Assert.Equal(3, SessionHelper.GetField<List<List<CUnitConversion>>>(dll, "psUNITS").Count);
        }

        [Fact]
        public void Session_TakesTheDecimalSeparatorOfTheCulture()
        {
            CultureInfo ciBefore = CultureInfo.CurrentCulture;

            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("it-IT");
                cMyGlobals MyGlobal = SessionHelper.GetField<cMyGlobals>(SessionHelper.Open(), "MyGlobal");

                Assert.Equal(",", MyGlobal.sDecSep);
                Assert.Equal(".", MyGlobal.sDecSepForbid);
            }
            finally
            {
                CultureInfo.CurrentCulture = ciBefore;
            }
        }

        [Fact]
        public void ReadCrptFile_FillsTheCallersArray()
        {
            string sFile = Path.GetTempFileName();
            string[] sLines = new string[0];
            string sError = "";
            long lngError = 0;

            File.WriteAllText(sFile, "WATER,1\nR134A,23\n");
            CRWCrpt.ReadCrptFile(sFile, "1", "0", ref sLines, ref sError, ref lngError);
            File.Delete(sFile);

            Assert.Equal(0L, lngError);
            Assert.Equal(new[] { "WATER,1", "R134A,23" }, sLines);
        }

        [Fact]
        public void SetApplication_AcceptsOnlyTheEvaporator()
        {
            stDLLMain dll = SessionHelper.Open();
            string sError = "";
            long lngError = 0;

            dll.SetApplication(1, ref sError, ref lngError);
            Assert.Equal(0L, lngError);

            dll.SetApplication(2, ref sError, ref lngError);
            Assert.Equal(500000L, lngError);
            Assert.StartsWith("E0001_2_", sError);
        }
    }
}
