using System.Collections.Generic;
using Xunit;

namespace sTcsIDLL.Tests
{
    public class UnitSystemTests
    {
        private static float[] Input()
        {
            float[] fl = new float[70];
            fl[0] = 2f;
            fl[6] = 1.5f;
            fl[11] = 341214f;
            fl[12] = 54f;
            fl[14] = -1E+35f;
            fl[55] = 3600f;
            fl[66] = 4f;
            return fl;
        }

        [Fact]
        public void ConvertInput_FromIP_GivesCelsiusAndWatt()
        {
            stDLLMain dll = SessionHelper.Open();
            float[] fl = Input();
            string sError = "";
            long lngError = 0;

            dll.ConvertSTEvapInput(ref fl, "IP", ref sError, ref lngError);

            Assert.Equal(0L, lngError);
            // 54 °F to Celsius: (54 - 32) * 5 / 9 = 12.22.
            Assert.Equal(12.22, fl[12], 2);
            // 341214 Btu/h divided by 3.41214 gives 100000 W.
            Assert.Equal(100000, fl[11], 0);
            // This value goes through the IP conversion unchanged, as do the entries at 0 and 66.
            Assert.Equal(-1E+35f, fl[14]);
            Assert.Equal(2f, fl[0]);
            Assert.Equal(4f, fl[66]);
        }

        [Fact]
        public void ConvertInput_FromSI_ChangesOnlyViscosityAndMassFlow()
        {
            stDLLMain dll = SessionHelper.Open();
            float[] fl = Input();
            float[] flBefore = (float[])fl.Clone();
            string sError = "";
            long lngError = 0;

            dll.ConvertSTEvapInput(ref fl, "SI", ref sError, ref lngError);

            // SI input still rescales these two entries: 1.5 * 0.001 = 0.0015 and 3600 / 3600 =
            // 1.0.
            Assert.Equal(0.0015, fl[6], 6);
            Assert.Equal(1.0, fl[55], 4);
            for (int i = 0; i < fl.Length; i++)
            {
                if (i != 6 && i != 55) Assert.Equal(flBefore[i], fl[i]);
            }
        }

        [Fact]
        public void ConvertInput_UnknownUnitSystem_ReportsAnErrorAndKeepsTheValues()
        {
            stDLLMain dll = SessionHelper.Open();
            float[] fl = Input();
            string sError = "";
            long lngError = 0;

            dll.ConvertSTEvapInput(ref fl, "XYZ", ref sError, ref lngError);

            Assert.Equal(500000L, lngError);
            Assert.StartsWith("E0010_", sError);
            // A rejected unit system must leave the array unconverted.
            Assert.Equal(54f, fl[12]);
            Assert.Equal(341214f, fl[11]);
        }

        [Fact]
        public void FormatOutput_GivesTheUserUnitsAndConvertsCodedMessages()
        {
            stDLLMain dll = SessionHelper.Open();
            float[] fl = Input();
            string sError = "";
            long lngError = 0;
            cDLL_Outputs Result = new cDLL_Outputs() { sModel = "SQD2718204-09-D001", sMSG = new[] { "W5535_12.5_10_16/" } };
            List<CDLL_OutStr> sOUT = new List<CDLL_OutStr>();

            Result.flROUT[6] = 12f;
            Result.flROUT[45] = 6894.757f;
            Result.flROUT[75] = 100000f;
            // The expected strings are in IP units, so the IP input conversion runs before
            // formatting.
            dll.ConvertSTEvapInput(ref fl, "IP", ref sError, ref lngError);
            dll.FormatSTEvapOutput(new[] { Result }, ref sOUT, ref sError, ref lngError);

            Assert.Equal(0L, lngError);
            Assert.Equal("SQD2718204-09-D001", sOUT[0].strModel);
            // 12 °C back to Fahrenheit is 12 * 9 / 5 + 32 = 53.60; 6894.757 Pa is 1.00 psi.
            Assert.Equal("53.60", sOUT[0].strBrineInTemp);
            Assert.Equal("1.00", sOUT[0].strBrineDp);
            Assert.Equal("341214", sOUT[0].strTotalCapacity);
            // Message speeds 12.5 and 10 m/s times 3.2808 give 41.01 and 32.81 ft/s, and the
            // trailing "/" becomes "|".
            Assert.Equal("W5535_41.01 ft/s_32.81 ft/s|", Result.sMSG[0]);
        }
    }
}
