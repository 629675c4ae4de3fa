using System.Linq;
using Xunit;

namespace sTcsIDLL.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void OpenDB_MissingFile_IsAnError()
        {
            stDLLMain dll = SessionHelper.Open();
            string sError = "";
            long lngError = 0;

            dll.OpenDB(-1, "/nonexistent/EvapDB.xml", ref sError, ref lngError);

            Assert.Equal(500000L, lngError);
            Assert.StartsWith("E0011_", sError);
        }

        [Fact]
        public void Rating_ReadsTheModelFromTheDatabase_AndNotAfterCloseSession()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            cDLL_Outputs[] GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs("SQD2718204-09-D001"), ref sError, ref lngError, ref iBest);
            Assert.Equal(0L, lngError);
            Assert.Equal(0.273f, GR[0].flShellDE);
            Assert.Equal(1.8f, GR[0].flLength);
            Assert.Equal("DN65", GR[0].Conn_sSh_IN);

            dll.CloseSession(ref sError, ref lngError);
            Assert.Equal(0L, lngError);
            GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs("SQD2718204-09-D001"), ref sError, ref lngError, ref iBest);
            Assert.NotEqual(0L, lngError);
            Assert.True(GR[0] == null || !GR[0].boResult);
        }

        [Theory]
        [InlineData("SQD2718204-09-D001", "X")]
        [InlineData("SQD2718204-11-D001", " ")]
        [InlineData("SQD2718204-09-D003", " ")]
        [InlineData("SQD2718206-09-D001", " ")]
        public void Rating_FlagsTheShortDeliveryConfigurations(string sModel, string sDelTime)
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            cDLL_Outputs[] GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs(sModel), ref sError, ref lngError, ref iBest);

            Assert.Equal(0L, lngError);
            Assert.Equal(sDelTime, GR[0].sDelTime);
        }

        [Fact]
        public void Selection_RatesOnlyTheBaffleCountsOfTheShell()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator("<NBAFFLE>5/11</NBAFFLE>", "<NBAFFLE>9/9</NBAFFLE>");
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            cDLL_Outputs[] GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs("ALL"), ref sError, ref lngError, ref iBest);

            Assert.Equal(0L, lngError);
            Assert.Contains(GR, r => r.sModel.StartsWith("SQD27"));
            Assert.All(GR.Where(r => r.sModel.StartsWith("SQD27")), r => Assert.Contains("-09-", r.sModel));
        }

        [Fact]
        public void Rating_UnreadableCorrectiveFactors_IsAnError()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator("<REFCODE>23/36</REFCODE>", "<REFCODE>R23/36</REFCODE>");
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            cDLL_Outputs[] GR = SessionHelper.Rate(dll, SessionHelper.WaterInputs("SQD2718204-09-D001"), ref sError, ref lngError, ref iBest);

            Assert.NotEqual(0L, lngError);
            Assert.EndsWith("[AssignCorrectiveFactors_E]", sError);
            Assert.Null(GR[0]);
        }

        [Fact]
        public void Rating_Warning_CarriesItsMessageText()
        {
            stDLLMain dll = SessionHelper.OpenEvaporator();
            cDLL_Inputs DataIn = SessionHelper.WaterInputs("SQD2718204-09-D001");
            string sError = "";
            long lngError = 0;
            int iBest = 0;

            DataIn.flCalcIn[11] = 300000f;
            cDLL_Outputs[] GR = SessionHelper.Rate(dll, DataIn, ref sError, ref lngError, ref iBest);

            Assert.Equal(0L, lngError);
            Assert.Equal(-1, GR[0].iErrLevel);
            Assert.StartsWith("W5535 Refrigerant velocity in the tubes above the maximum_", GR[0].sMSG[0]);
            Assert.EndsWith("_15_16/", GR[0].sMSG[0]);
        }
    }
}
