using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace sTcsIDLL.Tests
{
    public class EvaporatorTests
    {
        private static CRefTpOut TMean(long lngRefCode, float flTCbub, float flTCdew)
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            string sError = "";
            long lngError = 0;
            CRefTpIn DataIn = new CRefTpIn() { sCfg = "Evap", RefCode = lngRefCode, TCbub = flTCbub, TCdew = flTCdew, SubC = 3, TeDew = 2 };

            CRefTpOut RefOut = dll.CalcTMean(DataIn, ref sError, ref lngError);
            Assert.Equal(0L, lngError);
            return RefOut;
        }

        [Fact]
        public void CalcTMean_PureFluidStaysAtDew_BlendStartsBelow()
        {
            CRefTpOut Pure = TMean(23, 40, 40);
            CRefTpOut Blend = TMean(36, 40, 45);

            Assert.Equal(2f, Pure.TeStart);
            Assert.Equal(2f, Pure.TeMean);
            Assert.Equal(2f, Pure.TeBubble);
            Assert.True(Blend.TeStart < 2f);
            Assert.True(Blend.TeMean > Blend.TeStart && Blend.TeMean < 2f);
        }

        [Fact]
        public void CalcTMean_MissingBubble_IsComputedFromTheDew()
        {
            Assert.Equal(TMean(36, 40, 45).TeStart, TMean(36, -300, 45).TeStart);
        }

        [Fact]
        public void CalculateSTHEX_OneModel_GivesOneFormattedResult()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            string sError = "";
            long lngError = 0;
            int iBest = 0;
            List<CDLL_OutStr> sOUT = new List<CDLL_OutStr>();

            cDLL_Outputs[] GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs("SQD2718204-09-D001"), ref sError, ref lngError, ref iBest);
            Assert.Equal(0L, lngError);
            Assert.Single(GR);
            Assert.True(GR[0].boResult);
            Assert.Equal("SQD2718204-09-D001", GR[0].sModel);
            Assert.InRange(GR[0].flROUT[74], -5f, 7f);
            Assert.Equal(100000f, GR[0].flROUT[75]);
            Assert.True(GR[0].flROUT[45] > 0 && GR[0].flROUT[64] > GR[0].flROUT[57]);

            dll.FormatSTEvapOutput(GR, ref sOUT, ref sError, ref lngError);
            Assert.Equal(0L, lngError);
            Assert.Equal(GR[0].flROUT[74].ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), sOUT[0].strTeDewCalc);
            Assert.Equal("100000", sOUT[0].strTotalCapacity);
            Assert.Equal("1", sOUT[0].strResult);
            Assert.Equal("1800", sOUT[0].strTubeLength);
            Assert.Equal("273", sOUT[0].strShellIDE);
        }

        [Fact]
        public void CalculateSTHEX_All_ReturnsAtMostSixSortedResultsAroundTheRequiredDew()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            string sError = "";
            long lngError = 0;
            int iBest = -1;
            cDLL_Inputs DataIn = SessionHelper.WaterInputs("ALL");

            DataIn.flCalcIn[59] = 3f;
            cDLL_Outputs[] GR = SessionHelper.Rate(dll, DataIn, ref sError, ref lngError, ref iBest);

            Assert.Equal(0L, lngError);
            Assert.InRange(GR.Length, 2, 6);
            Assert.All(GR, r => Assert.True(r.boResult));
            Assert.All(GR, r => Assert.InRange(r.flROUT[226], -30f, 50f));
            float[] flDew = GR.Select(r => r.flROUT[74]).ToArray();
            Assert.True(flDew.Distinct().Count() > 1);
            Assert.True(flDew.SequenceEqual(flDew.OrderBy(f => f)) || flDew.SequenceEqual(flDew.OrderByDescending(f => f)));
            Assert.Equal(flDew.Min(f => Math.Abs(f - 2f)), Math.Abs(flDew[iBest] - 2f));
        }

        [Fact]
        public void CalculateSTHEX_All_WithoutDewTolerance_ShowsTheBestModelAndTheOneAbove()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator("R&D");
            string sError = "";
            long lngError = 0;
            int iBest = -1;
            cDLL_Inputs DataIn = SessionHelper.WaterInputs("ALL");

            DataIn.flCalcIn[59] = 0f;
            DataIn.flCalcIn[52] = 24000f;
            DataIn.flCalcIn[60] = 6000f;
            cDLL_Outputs[] GR = SessionHelper.Rate(dll, DataIn, ref sError, ref lngError, ref iBest);

            Assert.Equal(0L, lngError);
            Assert.Equal(1, iBest);
            Assert.Equal(GR.Min(r => Math.Abs(r.flROUT[74] - 2f)), Math.Abs(GR[iBest].flROUT[74] - 2f));
        }

        [Theory]
        [InlineData("name", "E0015_")]
        [InlineData("code", "E0760_")]
        [InlineData("refrigerant", "E0003_")]
        [InlineData("glycol", "E0005_")]
        [InlineData("ammonia", "E0002_")]
        [InlineData("outlet", "E0024_")]
        public void CalculateSTHEX_RefusesWrongInput(string sCase, string sCode)
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            cDLL_Inputs DataIn = SessionHelper.WaterInputs("SQD2718204-09-D001");
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            switch (sCase)
            {
                case "name": DataIn.sModel = ""; break;
                case "code": DataIn.sModel = "SQD2718204"; break;
                case "refrigerant": DataIn.flCalcIn[8] = 99; break;
                case "glycol": DataIn.flCalcIn[1] = 2; DataIn.flCalcIn[2] = 60; break;
                case "ammonia": DataIn.flCalcIn[8] = 48; break;
                case "outlet": DataIn.flCalcIn[13] = 12; DataIn.flCalcIn[12] = 7; break;
            }
            SessionHelper.Rate(dll, DataIn, ref sError, ref lngError, ref iBest);

            Assert.Equal(500000L, lngError);
            Assert.StartsWith(sCode, sError);
        }
    }
}
