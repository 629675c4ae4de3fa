/*
 * Rates candidate shell-and-tube exchanger configurations for one refrigerant and one secondary
 * fluid, and returns sorted results in a cDLL_Outputs array. EvapDXCalc copies the caller's inputs
 * into a positional float vector, checks them, and completes missing temperatures or enthalpies
 * through the shared EDXR engine. It then nests loops over models, shells, tube lengths, row
 * counts, baffle counts and distributions, rates each combination and saves it with SaveResult_E.
 * After each rating, warning codes and output values clear flags in a CNextCalc object, and the
 * loops read those flags to skip or stop later combinations. Finally results are dropped, sorted
 * and filtered by tolerance bands.
 */
using System;
using System.Linq;
using System.Data;
using clEvapDX;
using System.Data.OleDb;
using sTcsIDLL;
using clDeclare;
using clUtilities;
using clPhysProp;
using CLMeasUnitSystem;
using CLDBDLL;
using CLDeliveryTime;

namespace sTcsIDLL
{
    /// <summary>
    /// Every method works against the one EvapDXRate held in EDXR. EvapDXCalc passes a single float
    /// vector by position between the helpers, so the meaning of each slot index must match across
    /// all of them.
    /// </summary>
    class CEvap
    {
        /// <summary>
        /// Shared rating engine. SetRef_E and ThermalBalance_E call SetFluid on it, and
        /// CalculateTCond, MainInput_E, ThermalBalance_E and the SQD rating go through this same
        /// instance, which is why EvapDXCalc calls SetRef_E before them.
        /// </summary>
        public EvapDXRate EDXR = new EvapDXRate();

        /// <summary>
        /// Fills the one missing value among slots 11 to 14 of flIN from the other three. A slot
        /// counts as missing when it is below flUNDEF/2 (flUNDEF/20000 for slot 14) or rounds to
        /// zero at four decimals. Slots are tested in the order 11, 12, 13, 14, so when several are
        /// missing the last one tested wins. The missing slot selects the BalanceSingPh type code,
        /// and the result is written back into that same slot. When no slot is missing, the balance
        /// still runs with type 0 and nothing is written back.
        /// </summary>
        public bool ThermalBalance_E(float[] flIN, bool boOtherFluid, bool boEvap, ref string sError, ref long lngError)
        {
            bool functionReturnValue = true;
            // Every balance input starts as flUNDEF, so any value the switch below does not pick
            // reaches BalanceSingPh undefined.
            float Tw = cDllConsts.flUNDEF,
                TSat = cDllConsts.flUNDEF,
                PSat = cDllConsts.flUNDEF,
                Hi = cDllConsts.flUNDEF,
                He = cDllConsts.flUNDEF,
                HiVap = cDllConsts.flUNDEF,
                HiGas = cDllConsts.flUNDEF,
                Ho = cDllConsts.flUNDEF;
            int lngcod = -999,
                iTyp = 0;
            int lIndex = -1;
            string mySource = "ThermalBalance_E";
            short iUnit = 0;

            try 
            {
                Utilities.InitRoutine(ref sError, ref lngError);
                // The unit code is fixed at 1 for both SetFluid and BalanceSingPh here, whereas
                // SetRef_E uses 2.
                iUnit = 1;

                // For a standard fluid, slot 1 holds the fluid code and slot 2 a temperature
                // passed to SetFluid. For the other-fluid case SetFluid is skipped, and slots 5
                // and 3 supply Ho and PSat, which otherwise stay flUNDEF.
                if (!boOtherFluid)
                {
                    lngcod = Convert.ToInt32(flIN[1]);
                    Tw = flIN[2];
                    EDXR.SetFluid(lngcod, Tw, iUnit, ref lngError, ref sError);
                    if (lngError != 0)
                        return false;
                }
                else
                {
                    lngcod = Convert.ToInt32(flIN[1]);
                    Ho = flIN[5];
                    PSat = flIN[3];
                }
                // Example: slot 11 = 0.00003 rounds to 0.0000, so it is treated as missing and
                // lIndex becomes 0, unless a later slot is also missing.
                if (flIN[11] < cDllConsts.flUNDEF / 2F || Math.Round(flIN[11], 4) == 0d)
                {
                    lIndex = 0;
                }
                if (flIN[12] < cDllConsts.flUNDEF / 2F || Math.Round(flIN[12], 4) == 0d)
                {
                    lIndex = 3;
                }
                if (flIN[13] < cDllConsts.flUNDEF / 2F || Math.Round(flIN[13], 4) == 0d)
                {
                    lIndex = 4;
                }
                // Slot 14 uses the threshold flUNDEF/20000 instead of flUNDEF/2. Because it is
                // tested last, a missing slot 14 overrides any earlier choice.
                if (flIN[14] < cDllConsts.flUNDEF / 20000F || Math.Round(flIN[14], 4) == 0d)
                {
                    lIndex = 2;
                }

                // Each case passes the three known values and leaves the missing one undefined.
                // lIndex 0 (slot 11) gives type 4, lIndex 2 (slot 14) type 3, lIndex 3 (slot 12)
                // type 1, and lIndex 4 (slot 13) type 2.
                switch (lIndex)
                {
                    case 0:
                        iTyp = 4;
                        TSat = flIN[12];
                        He = flIN[13];
                        HiVap = flIN[14];
                        break;
                    case 2:
                        iTyp = 3;
                        TSat = flIN[12];
                        He = flIN[13];
                        HiGas = flIN[11];
                        break;
                    case 3:
                        iTyp = 1;
                        HiVap = flIN[14];
                        He = flIN[13];
                        HiGas = flIN[11];
                        break;
                    case 4:
                        iTyp = 2;
                        HiVap = flIN[14];
                        TSat = flIN[12];
                        HiGas = flIN[11];
                        break;
                }
                
                // BalanceSingPh returns the missing value as a double, which is narrowed to float
                // before the write-back.
                Hi = Convert.ToSingle(EDXR.BalanceSingPh(iTyp, Ho, PSat, lngcod, TSat, He, HiVap, HiGas, iUnit, boEvap, ref lngError, ref sError));

                if (lngError != 0)
                    return false;

                // Maps the type code back to the slot it was chosen for. For example, type 1 came
                // from a missing slot 12 and writes slot 12, so later steps read a complete set of
                // slots 11 to 14.
                switch (iTyp)
                {
                    case 1:
                        flIN[12] = Hi;
                        break;
                    case 2:
                        flIN[13] = Hi;
                        break;
                    case 3:
                        flIN[14] = Hi;
                        break;
                    case 4:
                        flIN[11] = Hi;
                        break;
                }

                return functionReturnValue;
            }

            catch (Exception ex) 
            {
                // ManageError records the source name and the exception into lngError and sError;
                // returning false tells EvapDXCalc to stop.
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
                return false;
            }
        }

        /// <summary>
        /// Computes slot 11 through BalanceTwoPh when slot 11 is missing and slot 170 is set, using
        /// slots 170 and 18 to 21. If slot 11 is already set, it returns true without changes. If
        /// slots 11 and 170 are both missing, it returns true only when slot 14 is set, leaving
        /// slot 11 to ThermalBalance_E; with slot 14 also missing it fails with E0040. EvapDXCalc
        /// runs it before ThermalBalance_E, so a slot 11 filled here is no longer missing there.
        /// </summary>
        public bool MainInput_E(float[] flIN, ref string sError, ref long lngError)
        {
            bool functionReturnValue = true;
            float Hi = cDllConsts.flUNDEF,
                TDew = cDllConsts.flUNDEF,
                TSat = cDllConsts.flUNDEF,
                HiVap = cDllConsts.flUNDEF,
                HiGas = cDllConsts.flUNDEF,
                Ho = cDllConsts.flUNDEF;
            int HoType = -1;

            Utilities.InitRoutine(ref sError, ref lngError);

            // Same missing test as ThermalBalance_E: below flUNDEF/2 or zero at four decimals.
            // Slots 170 and 14 use flUNDEF/20000 instead.
            if (flIN[11] < cDllConsts.flUNDEF / 2F || Math.Round(flIN[11], 4) == 0d)
            {
                if (flIN[170] < cDllConsts.flUNDEF / 20000F || Math.Round(flIN[170], 4) == 0d)
                {
                    if (flIN[14] < cDllConsts.flUNDEF / 20000F || Math.Round(flIN[14], 4) == 0d)
                    {
                        functionReturnValue = false;
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0040", null, null, -999);
                        return functionReturnValue;
                    }
                    functionReturnValue = true;
                    return functionReturnValue;
                }
                HoType = 1;
            }
            else
            {
                functionReturnValue = true;
                return functionReturnValue;
            }

            if (HoType > 0)
            {
                // Slot 170 comes from input 55 through CopyData_E. Slots 18 to 21 are passed to
                // BalanceTwoPh as TDew, TSat, HiVap and HiGas, in that order.
                Ho = flIN[170];
                TDew = flIN[18];
                TSat = flIN[19];
                HiVap = flIN[20];
                HiGas = flIN[21];
            }

            // An engine error returns false before slot 11 is written, so slot 11 stays missing.
            Hi = Convert.ToSingle(EDXR.BalanceTwoPh(Ho, TDew, TSat, HiVap, HiGas, ref lngError, ref sError));

            if (lngError != 0)
                return false;

            flIN[11] = Hi;

            return functionReturnValue;
        }

        /// <summary>
        /// Stores one rating as GR[J]. The entry holds the output vector filtered by
        /// AssignNumericalResults, the series and model, a validity flag, a margin string, a
        /// configuration tag, and the message text with its error level. Callers must pass J as 0,
        /// 1, 2 and so on in sequence, because GR is grown to J+1 on each call and index 0 relies
        /// on the single slot EvapDXCalc prepared. An exception is recorded in lngErr and sErrMsg
        /// and leaves GR[J] partly filled.
        /// </summary>
        public void SaveResult_E(bool boEvap, bool boRDEnabled, int J, float[] flOUTSR, float flTWallBT, ref cDLL_Outputs [] GR, 
            string sSeries, string sModel, string sMainPath, string sDecSep, string sDecSepForbid, OleDbConnection cn, 
            ref long lngErr, ref string sErrMsg, int iUNIT, string[] sEvaWarn, string sDataSource = "")
        {
            float TdewChkMinLT = cDllConsts.flUNDEF;
            string mySource = "SaveResult_E";
            float[] flOUTNew = new float[280];

            try
            {
                Utilities.InitArrayFl(flOUTNew);
                // Array.Resize keeps the earlier entries and adds one null slot. With J = 0 the
                // existing length-one array is reused.
                if (J > 0)
                    Array.Resize(ref GR, J + 1);
                GR[J] = new cDLL_Outputs();
                // The out parameter replaces flOUTNew. GR[J].flROUT is therefore either the
                // caller's array itself (RD enabled) or a fresh filtered copy.
                AssignNumericalResults(boEvap, boRDEnabled, flOUTSR, out flOUTNew);
                GR[J].flROUT = flOUTNew;
                GR[J].sSeries = sSeries;
                GR[J].sModel = sModel;
                GR[J].sASMEmodel = "NA";
                // A value above -5E+34 in output slot 74 marks a valid rating. The margin in slot
                // 226 is then shown with one decimal and a plus sign when positive: 2.34 gives
                // "+2.3", -1.5 gives "-1.5", and 0 gives "0.0".
                if (GR[J].flROUT[74] > -5E+34F)
                {
                    GR[J].boResult = true;
                    if (GR[J].flROUT[226] > -5E+34F)
                    {
                        GR[J].sMargin = GR[J].flROUT[226].ToString("0.0");
                        if (GR[J].flROUT[226] > 0)
                            GR[J].sMargin = "+" + GR[J].sMargin;
                    }
                }
                else
                {
                    // An invalid rating gets the margin text -999 and boResult false. EvapDXCalc
                    // later uses boResult to decide whether any usable result exists.
                    GR[J].sMargin = Convert.ToString(-999);
                    GR[J].boResult = false;
                }
                // The configuration is "STD" unless, for a valid evaporator rating, the lower of
                // output slots 73 and 74 is below flTWallBT. Example: slots -3.0 and -2.0 with
                // flTWallBT -2.5 give "LT". EvapDXCalc turns "LT" into warning W0995 and a name
                // suffix.
                GR[J].sCFG = "STD";
                if (boEvap)
                {
                    if (GR[J].boResult)
                    {
                        TdewChkMinLT = flOUTSR[74];
                        if (flOUTSR[73] < flOUTSR[74])
                            TdewChkMinLT = flOUTSR[73];
                        if (TdewChkMinLT < flTWallBT)
                            GR[J].sCFG = "LT";
                    }
                }

                // sMSG is reset to a single empty entry so sMSG[0] always exists; EvapDXCalc
                // appends it to the fatal-error text.
                Array.Resize(ref GR[J].sMSG, 1);
                GR[J].sMSG[0] = "";
                // Any code other than 0 and 500000 is reported directly with level 2, which
                // EvapDXCalc treats as fatal. Otherwise the message database fills sMSG, and
                // GetErrorLevel_E grades the messages and may rewrite sErrMsg.
                if (lngErr != 0 && lngErr != 500000L)
                {
                    GR[J].sMSG[0] = "Error " + lngErr.ToString() + Environment.NewLine + sErrMsg;
                    GR[J].iErrLevel = 2;
                }
                else
                {
                    CDBUtility.GetMessage(ref sErrMsg, ref GR[J].sMSG, sMainPath, iUNIT, sDecSep, sDecSepForbid, cn, sDataSource);
                    GR[J].iErrLevel = GetErrorLevel_E(boEvap, boRDEnabled, sEvaWarn, ref lngErr, ref sErrMsg, GR[J].sMSG);
                }
                // Stored after GetErrorLevel_E, so the saved message is the possibly filtered one.
                GR[J].lngErr = lngErr;
                GR[J].sErrMsg = sErrMsg;
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Decides which output slots a result keeps. With RD enabled, flOUTNew is the same array
        /// object as flOUT, not a copy. Otherwise a new zero-filled array of the same length is
        /// built. For an evaporator, only slots 0–13, 22, 23, 28, 45, 57, 58, 64, 72–76, 81, 84,
        /// 88–94, 100, 108, 149–150, 185, 197, 223, 228–230 and 234 are copied. Slots 221 and 226
        /// are copied in every case. Slot 74, the validity test in SaveResult_E, is among those
        /// kept.
        /// </summary>
        private void AssignNumericalResults(bool boEvap, bool boRDEnabled, float[] flOUT, out float[] flOUTNew)
        {
            if (boRDEnabled)
            {
                flOUTNew = flOUT;
            }
            else
            {
                // A new array resized from length zero is zero-filled, so every slot not copied
                // below reads 0, not flUNDEF.
                flOUTNew = new float[0];
                Array.Resize(ref flOUTNew, flOUT.Length);
                if (boEvap)
                {
                    for (int i = 0; i < 14; i++)
                        flOUTNew[i] = flOUT[i];
                    flOUTNew[22] = flOUT[22];
                    flOUTNew[23] = flOUT[23];
                    flOUTNew[28] = flOUT[28];
                    flOUTNew[45] = flOUT[45];
                    flOUTNew[57] = flOUT[57];
                    flOUTNew[58] = flOUT[58];
                    flOUTNew[64] = flOUT[64];
                    for (int i = 72; i < 77; i++)
                        flOUTNew[i] = flOUT[i];
                    flOUTNew[81] = flOUT[81];
                    flOUTNew[84] = flOUT[84];
                    for (int i = 88; i < 95; i++)
                        flOUTNew[i] = flOUT[i];
                    flOUTNew[100] = flOUT[100];
                    flOUTNew[108] = flOUT[108];
                    for (int i = 149; i < 151; i++)
                        flOUTNew[i] = flOUT[i];
                    flOUTNew[185] = flOUT[185];
                    flOUTNew[197] = flOUT[197];
                    flOUTNew[223] = flOUT[223];
                    for (int i = 228; i < 231; i++)
                        flOUTNew[i] = flOUT[i];
                    flOUTNew[234] = flOUT[234];
                }
            }
            // These two copies run on both branches; with RD enabled they copy the array onto
            // itself.
            flOUTNew[221] = flOUT[221];
            flOUTNew[226] = flOUT[226];
        }

        /// <summary>
        /// Sets the engine's fluid from a refrigerant code, with unit code 2 and an undefined
        /// temperature. Convert.ToInt32 throws OverflowException for a code outside the int range.
        /// The exception is not caught here and reaches the caller's handler.
        /// </summary>
        public void SetRef_E(long lngCode, ref long lngErr, ref string sErrMsg)
        {
            int lCode = Convert.ToInt32(lngCode);
            short iUnit = 2;
            float Twout = cDllConsts.flUNDEF;

            EDXR.SetFluid(lCode, Twout, iUnit, ref lngErr, ref sErrMsg);
        }

        /// <summary>
        /// Copies the six flag columns of a base-model row into slots 28 to 33, then the geometry
        /// columns through AssignGeometricInputData_E. A missing column or a DBNull value makes
        /// Convert throw, and the error is recorded in lngErr and sErrMsg. The geometric step
        /// clears lngErr first, so an earlier code does not survive a successful call.
        /// </summary>
        public void AssignInputData_E(bool boEvap, DataRow myDTR, float[] flIN, ref string sBafNumb, ref string sNTtot, ref string sNumRows, ref long lngErr, ref string sErrMsg)
        {
            string mySource = "AssignInputData_E";

            try
            {
                flIN[28] = Convert.ToSingle(myDTR["FlagALFAE"]);
                flIN[29] = Convert.ToSingle(myDTR["FlagDPE"]);
                flIN[30] = Convert.ToSingle(myDTR["FlagALFAIvap"]);
                flIN[31] = Convert.ToSingle(myDTR["FlagDPIvap"]);
                flIN[32] = Convert.ToSingle(myDTR["FlagALFAIgas"]);
                flIN[33] = Convert.ToSingle(myDTR["FlagDPIgas"]);

                AssignGeometricInputData_E(myDTR, flIN, ref sBafNumb, ref sNTtot, ref sNumRows, ref lngErr, ref sErrMsg);
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Maps the geometry columns of a base-model row into fixed slots of flIN; slots not listed
        /// keep their values. NBAFFLE and NROWS may hold either one number or a list. A number goes
        /// into slot 87 or slot 100; anything else is returned as text in sBafNumb or sNumRows for
        /// later splitting. The total tube count NT is always returned as text.
        /// </summary>
        public void AssignGeometricInputData_E(DataRow myDR, float[] flIN, ref string sBafNumb, ref string sNTtot, ref string sNumRows, ref long lngErr, ref string sErrMsg)
        {
            string mySource = "AssignGeometricInputData_E";

            try
            {
                // Clearing lngErr first means that, after the call, the only error the caller sees
                // is one raised here.
                lngErr = 0;

                flIN[37] = Convert.ToSingle(myDR["REFIN"]);
                flIN[38] = Convert.ToSingle(myDR["REFOUT"]);
                flIN[39] = Convert.ToSingle(myDR["BRINEIN"]);
                flIN[40] = Convert.ToSingle(myDR["BRINEOUT"]);
                flIN[44] = Convert.ToSingle(myDR["NPREF"]);
                flIN[45] = Convert.ToSingle(myDR["NPBRINE"]);
                flIN[46] = Convert.ToSingle(myDR["DINT"]);
                flIN[47] = Convert.ToSingle(myDR["RQUAD"]);
                flIN[48] = Convert.ToSingle(myDR["TubePitchTr"]);
                flIN[49] = Convert.ToSingle(myDR["TubePitchPar"]);
                flIN[51] = Convert.ToSingle(myDR["TubeDisposition"]);
                flIN[52] = Convert.ToSingle(myDR["UTUBE"]);
                flIN[53] = Convert.ToSingle(myDR["CONDUCTIVITY"]);
                // The sheet thickness column is doubled before it is stored.
                flIN[55] = Convert.ToSingle(myDR["TubSheTkn"]) * 2f;
                flIN[56] = Convert.ToSingle(myDR["DEend"]);
                flIN[57] = Convert.ToSingle(myDR["SextM"]);
                flIN[58] = Convert.ToSingle(myDR["DEbase"]);
                flIN[59] = Convert.ToSingle(myDR["DEtip"]);
                flIN[60] = Convert.ToSingle(myDR["FinHE"]);
                flIN[61] = Convert.ToSingle(myDR["FinThE"]);
                flIN[62] = Convert.ToSingle(myDR["ThetaE"]);
                flIN[63] = Convert.ToSingle(myDR["NFinE"]);
                flIN[64] = Convert.ToSingle(myDR["FinPitchE"]);
                flIN[65] = Convert.ToSingle(myDR["AlfaE"]);
                flIN[66] = Convert.ToSingle(myDR["NstartE"]);
                flIN[67] = Convert.ToSingle(myDR["ExtSurfaceFlag"]);
                flIN[68] = Convert.ToSingle(myDR["DIend"]);
                flIN[69] = Convert.ToSingle(myDR["SintM"]);
                flIN[70] = Convert.ToSingle(myDR["DIbase"]);
                flIN[71] = Convert.ToSingle(myDR["DItip"]);
                flIN[72] = Convert.ToSingle(myDR["FinHI"]);
                flIN[73] = Convert.ToSingle(myDR["FinThI"]);
                flIN[74] = Convert.ToSingle(myDR["ThetaI"]);
                flIN[75] = Convert.ToSingle(myDR["NFinI"]);
                flIN[76] = Convert.ToSingle(myDR["FinPitchI"]);
                flIN[77] = Convert.ToSingle(myDR["AlfaI"]);
                flIN[78] = Convert.ToSingle(myDR["NstartI"]);
                flIN[79] = Convert.ToSingle(myDR["IntSurfaceFlag"]);
                flIN[82] = Convert.ToSingle(myDR["DHOLE"]);
                flIN[84] = Convert.ToSingle(myDR["DHTTS"]);
                flIN[85] = Convert.ToSingle(myDR["P1H"]);
                flIN[86] = Convert.ToSingle(myDR["BEL"]);
                // cDLLUtil.IsNumeric decides the branch. On the list branch, slot 87 keeps its
                // previous value and the baffle counts come from sBafNumb instead.
                if (cDLLUtil.IsNumeric(myDR["NBAFFLE"]))
                {
                    flIN[87] = Convert.ToSingle(myDR["NBAFFLE"]);
                }
                else
                {
                    sBafNumb = Convert.ToString(myDR["NBAFFLE"]);
                }
                flIN[95] = Convert.ToSingle(myDR["THBAFFLE"]);
                flIN[98] = Convert.ToSingle(myDR["TubesXRow"]);
                // NT is kept as text because EvapDXCalc splits it into a tube-count list that it
                // matches by position with the row list.
                sNTtot = Convert.ToString(myDR["NT"]);
                if (cDLLUtil.IsNumeric(myDR["NROWS"]))
                {
                    flIN[100] = Convert.ToSingle(myDR["NROWS"]);
                }
                else
                {
                    sNumRows = Convert.ToString(myDR["NROWS"]);
                }
                flIN[102] = Convert.ToSingle(myDR["NTW"]);
                flIN[105] = Convert.ToSingle(myDR["NCREF"]);
                flIN[107] = Convert.ToSingle(myDR["FFenhI"]);
                flIN[108] = Convert.ToSingle(myDR["FFenhE"]);
                // Slots 111 and 112 become 1 when they are undefined or zero; nonzero factors are
                // kept.
                InitCorrFactors(ref flIN[111], ref flIN[112]);
                flIN[118] = Convert.ToSingle(myDR["HeadArea_IN"]);
                flIN[119] = Convert.ToSingle(myDR["HeadArea_OUT"]);
                flIN[120] = Convert.ToSingle(myDR["HP_Radius"]);
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Copies the three columns of one distribution row into slots 113 to 115. EvapDXCalc calls
        /// it once per distribution inside the rating loops.
        /// </summary>
        public void AssignDistrData_E(DataRow myDTRd, float[] flIN, ref long lngErr, ref string sErrMsg)
        {
            string mySource = "AssignDistrData_E";

            try
            {
                flIN[113] = Convert.ToSingle(myDTRd["Ddp1"]);
                flIN[114] = Convert.ToSingle(myDTRd["Ddp2"]);
                flIN[115] = Convert.ToSingle(myDTRd["Ddp3"]);
            }

            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Builds the list of model names to rate from the MODEL column. An empty table yields the
        /// single entry "-- ALL --". AssignModelGeoParam treats that entry as the wildcard path,
        /// driven by the shell, length, rows, baffle and distribution inputs.
        /// </summary>
        private void AssignModelList_E(DataTable myDTModList, ref string[] sModList, ref long lngErr, ref string sErrMsg)
        {
            int i;
            string mySource = "AssignModelList_E";

            try
            {
                if (myDTModList.Rows.Count > 0)
                {
                    Array.Resize(ref sModList, myDTModList.Rows.Count);
                    for (i = 0; i < myDTModList.Rows.Count; i++)
                    {
                        sModList[i] = myDTModList.Rows[i].Field<string>("MODEL");
                    }
                }
                else
                {
                    Array.Resize(ref sModList, 1);
                    sModList[0] = "-- ALL --";
                }
            }

            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Reads column LT of a tube-length row. EvapDXCalc stores it in slot 54, which
        /// AssignShConnData_E and the baffle-bound scaling then read.
        /// </summary>
        public void AssignTubeLength_E(DataRow myDTRtl, ref float flLength, ref long lngErr, ref string sErrMsg)
        {
            string mySource = "AssignTubeLength_E";

            try
            {
                flLength = Convert.ToSingle(myDTRtl["LT"]);
            }

            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Chooses the shell connection for the current shell diameter and tube length. It writes
        /// the connection name to sShConn and its ID into both slots 39 and 40, replacing the
        /// BRINEIN and BRINEOUT values AssignGeometricInputData_E put there. It also turns two
        /// baffle lists into float arrays: the chosen row's NBAFFLES into flNBafStd, and sNumBaf
        /// into flNBaf. An empty table, before or after filtering, sets 500000 with a plain-text
        /// message and leaves the outputs unchanged.
        /// </summary>
        public void AssignShConnData_E(DataTable myDTSC, float[] flIN, ref string sShConn, object flDE, ref string sNumBaf, ref float[] flNBaf, 
            ref float[] flNBafStd, string sDecSep, string sDecSepForbid, ref long lngErr, ref string sErrMsg)
        {
            string sBafNumb = "";
            int i = -1, 
                iRC = 0;
            string mySource = "AssignShConnData_E";
            DataTable myDTbis = new DataTable();

            try
            {
                if (myDTSC.Rows.Count < 1)
                {
                    lngErr = 500000L;
                    sErrMsg = "Data table is empty!" + System.Environment.NewLine + "Method: " + mySource;
                    return;
                }
                // Clone copies only the schema, so myDTbis starts empty and receives just the rows
                // whose DEXT matches the text form of flDE.
                myDTbis = myDTSC.Clone();
                if (myDTSC.Rows.Count > 0)
                {
                    foreach (DataRow dtRow in myDTSC.Select("DEXT = '" + flDE + "'"))
                        myDTbis.ImportRow(dtRow);
                }
                // With several matches, the rows are ordered by LTMAX and the first one whose
                // LTMAX is at least the tube length in slot 54 is chosen. Example: LTMAX 2.0, 3.0
                // and 4.0 with length 2.5 pick index 1. If no row is long enough, or only one row
                // matches, iRC stays 0.
                if (myDTbis.Rows.Count > 1)
                {
                    // ToTable materialises the sorted view, so Rows[i] follows LTMAX order.
                    myDTbis.DefaultView.Sort = "[LTMAX] ASC";
                    myDTbis = myDTbis.DefaultView.ToTable();
                    for (i = 0; i < myDTbis.Rows.Count; i++)
                    {
                        if (flIN[54] <= Convert.ToSingle(myDTbis.Rows[i]["LTMAX"]))
                        {
                            iRC = i;
                            break;
                        }
                    }
                }
                if (myDTbis.Rows.Count < 1)
                {
                    lngErr = 500000L;
                    sErrMsg = "Filtered data table is empty!" + System.Environment.NewLine + "Method: " + mySource;
                    return;
                }
                sShConn = Convert.ToString(myDTbis.Rows[iRC]["SH_CONN"]);
                flIN[39] = Convert.ToSingle(myDTbis.Rows[iRC]["ShConnID"]);

                flIN[40] = Convert.ToSingle(myDTbis.Rows[iRC]["ShConnID"]);

                sBafNumb = Convert.ToString(myDTbis.Rows[iRC]["NBAFFLES"]);
                // Both lists are parsed with the caller's decimal separator rules. The standard
                // list later feeds the delivery-time check on the baffle count.
                Utilities.SplitString(ref flNBafStd, sBafNumb, sDecSep, sDecSepForbid);

                cGenUtil.SplitBafString(ref flNBaf, sNumBaf, sDecSep, sDecSepForbid);
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Narrows the row and tube-count lists to the single row count requested in sNRC. Each
        /// list is sorted descending on its own and the two are then paired by index, so the tube
        /// count taken is the one of the same rank. Example: rows {4,6,8} and tubes {30,40,50}
        /// become {8,6,4} and {50,40,30}; "6" matches index 1 and leaves rows {6} and tubes {40}.
        /// With no match, both lists are emptied and lngError is 500000, with E0501 below the
        /// smallest row count and E0502 above the largest.
        /// </summary>
        private void AssignTubeRows(ref float[] flNR, ref float[] flTT, string sNRC, ref long lngError, ref string sError)
        {
            bool boRowFound = false;
            float NRC = cDllConsts.flUNDEF,
                TubeTkn = cDllConsts.flUNDEF;
            int i = -1;
            string mySource = "AssignTubeRows";


            try
            {
                NRC = Convert.ToSingle(sNRC);
                Utilities.SortArray(flNR, "DESC");
                Utilities.SortArray(flTT, "DESC");

                // The comparison is exact float equality, so the text must convert to exactly one
                // of the listed counts.
                for (i = 0; i < flNR.Length; i++)
                {
                    if (NRC == flNR[i])
                    {
                        boRowFound = true;
                        TubeTkn = flTT[i];
                        break;
                    }
                }
                if (boRowFound)
                {
                    Array.Resize(ref flNR, 1);
                    flNR[0] = NRC;
                    Array.Resize(ref flTT, 1);
                    flTT[0] = TubeTkn;
                }
                else
                {
                    lngError = 500000L;
                    if (NRC < flNR.Min())                    
                        sError = cExceptions.FormatMessage("", "E0501", null, null, -999);
                    else if (NRC > flNR.Max())                    
                        sError = cExceptions.FormatMessage("", "E0502", null, null, -999);
                    // Empty lists make the row loop in EvapDXCalc run zero times for this tube
                    // length.
                    Array.Resize(ref flNR, 0);
                    Array.Resize(ref flTT, 0);
                }
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
            }
        }

        /// <summary>
        /// Runs a full rating for the inputs in DataIn, leaves the results in GR, and sets iBest
        /// through GetResultsToShow. Before any model is rated, the inputs are copied and given
        /// defaults, checked, completed by MainInput_E and ThermalBalance_E, and bounded by series
        /// check values. The nested loops then rate each model, shell, tube length, row count,
        /// baffle count and distribution. CNextCalc flags from the last rating break or narrow the
        /// later loops. Errors set lngError and sError and return early.
        /// </summary>
        public void EvapDXCalc(cDLL_Inputs DataIn, ref cDLL_Outputs [] GR, ref cMyGlobals MyGlobal, ref string sError, ref long lngError, ref int iBest, int iBal = -1)
        {
            OleDbConnection cn = MyGlobal.dbCN;

            // flDataIn is the positional working vector passed to every helper and to the rating.
            // flCHK holds 26 check values taken from globals, series data and user limits.
            // NBaffle, flNbaffleStd, flNRC and flTube hold the baffle, standard baffle, row and
            // tube-count lists for the current shell and length.
            float[] flDataIn = new float[175],
                flOUTOld,
                flCHK = new float[26],
                NBaffle = new float[1], 
                flNbaffleStd = new float[1],
                flNRC = new float[1],
                flTube = new float[1];

            bool ExitLoops = false,
                    boCounterCurrent = false,
                    boEvap = true,
                    boOtherFl = false,
                    boSQD = false,
                    boFatalError = false,
                    boMCDestr = true,
                    boSinglMod = false,
                    boExecuteResult = true,
                    boFastDelProd = false,
                    boDatesOK = false;

            double Vt_max = cDllConsts.flUNDEF;

            // Baffle bounds start open (1E+35 for maxima, 0 for minima) and are tightened when a
            // rating clears a CNextCalc flag. Ds and Lt remember the shell diameter and tube
            // length at which a bound was recorded, so the bound can be rescaled for the next
            // shell or length.
            float Ds = cDllConsts.flUNDEF,
                flTester = 0,
                Lt = cDllConsts.flUNDEF,
                TDew,
                flMinRefDpVar = -30,
                flMaxRefDpVar = 50,
                DgRefLow = -999,
                DgRefHgh = -999,
                BafShVFRMax = 1E+35F,
                MaxBafVFR_TubeL = 1E+35F,
                MaxBafVFR_Shell = 1E+35F,
                BafShDpMax = 1E+35F,
                MaxBafDp_TubeL = 1E+35F,
                MaxBafDp_Shell = 1E+35F,
                BafShDpMin = 0,
                MinBafDp_TubeL = 0,
                MinBafDp_Shell = 0,
                BafDpRefMin = 1E+35F,
                BafTeMin = 0,
                T2phase = cDllConsts.flUNDEF;

            // Loop indices, plus markers that remember where a bound was found (iRowPrev,
            // iShellPrev, iTubeLPrev, iDistDpRefMin, iDistTeMin, iRowTeMin, iDistMaxDp). iDropCol
            // names output slot 226, the margin column used when results are dropped.
            int J = -1,
                iBaf = -1,
                iDist = 1,
                iDistMaxDp = -1,
                iDistDpRefMin = -1,
                iDistTeMin = -1,
                iShell = 1,
                iShellPrev = -1,
                iTubeL = -1,
                iTubeLPrev = -1,
                iModel = -1,
                iRow = -1,
                iRowTeMin = -1,
                iLinkOut = -1,
                plWarning = -1,
                plCodeCircN = -1,
                iChosModel = -1,
                iRowPrev = 0,
                iDropCol = 226;

            long lErr = -999,
                lngCode = -999;

            string strDecSep = MyGlobal.sDecSep,
                strDecSepForbid = MyGlobal.sDecSepForbid,
                sMessage = "",
                sMainPath = MyGlobal.sExePath,
                sModNBaf = "",
                sNumBaff = "",
                sModDist = "",
                sDist = "",
                sModel = "",
                sNC = "",
                sNC_ON = "",
                sNumRowsB = "",
                sModNrows = "",
                sNumRows = "",
                sSeries = "",
                SeriesInput = "",
                sShConn = "",
                sModShell = "",
                sShellDE = "",
                sModSize = "",
                sModLeng = "",
                TubeL = "",
                sModLengCod = "",
                NumBaff = "",
                NtotB = "",
                sTubeMat = "",
                sRefFlag = "",
                sDelTime = "";

            string[] sModelList = new string[0];

            System.Data.DataRow myDTR = null;
            System.Data.DataRow myDTRbase = null;
            System.Data.DataRow myDTRtube = null;
            System.Data.DataRow myDTchkv = null;
            System.Data.DataTable myDTBase = new System.Data.DataTable();
            System.Data.DataTable myDTDist = new System.Data.DataTable();
            System.Data.DataTable myDTShConn = new System.Data.DataTable();
            System.Data.DataTable myDTTube = new System.Data.DataTable();
            System.Data.DataTable myDTModList = new System.Data.DataTable();
            System.Data.DataTable myDTModNotes = new System.Data.DataTable();

            CNextCalc myCNextCalc = new CNextCalc();
            CResTol CRTol_Evap = new CResTol();

            string mySource = "EvapDXCalc";

            try 
            {
                Utilities.InitRoutine(ref sError, ref lngError);
                Utilities.InitArrayFl(flDataIn);

                // Copies caller slots into the working vector; slots that are not remapped keep
                // the value set by InitArrayFl.
                CopyData_E(DataIn.flCalcIn, ref flDataIn);

                // GR is reduced to one null entry. GR[0] stays null unless SaveResult_E stores at
                // least one rating, and the final block reports a null GR[0] as E0014.
                if (GR.Length != 1) Array.Resize(ref GR, 1);
                Array.Clear(GR, 0, GR.Length);

                // A value of 9999 in slot 1 selects the other-fluid branch of ThermalBalance_E.
                if (flDataIn[1] == 9999)
                    boOtherFl = true;

                // The margin window starts at -30 to 50 and takes inputs 49 and 50 only when they
                // differ and are in increasing order. DropResults uses it later.
                SetMarginLimits(ref flMinRefDpVar, ref flMaxRefDpVar, DataIn.flCalcIn[49], DataIn.flCalcIn[50]);

                // DgRefLow is passed to AssignResultFilterValues_E as the saturation tolerance,
                // and DgRefHgh as the shell pressure-drop tolerance.
                DgRefLow = DataIn.flCalcIn[59];
                DgRefHgh = DataIn.flCalcIn[60];

                sSeries = DataIn.sSeries;
                SeriesInput = sSeries.ToUpper();

                // Without RD, or when input 47 is not positive, slots 9, 10, 16, 22, 23, 26, 27
                // and 35 get fixed defaults. Slot 26 = 1 makes boCounterCurrent true below, and a
                // negative slot 27 is raised to 0. The SQD series then overrides slots 9, 10 and
                // 23 and sets boSQD, which gates the rating call and every CNextCalc update.
                if (!MyGlobal.boRDEnabled || DataIn.flCalcIn[47] <= 0)
                {
                    flDataIn[9] = 0;
                    flDataIn[10] = 1;
                    flDataIn[16] = 0;
                    flDataIn[22] = cDllConsts.flUNDEF;
                    flDataIn[23] = 0;
                    flDataIn[26] = 1;
                    if (flDataIn[27] < 0)
                        flDataIn[27] = 0;
                    flDataIn[35] = 0;
                    if (SeriesInput.Equals("SQD"))
                    {
                        boSQD = true;
                        flDataIn[9] = 1;
                        flDataIn[10] = 0.16524f;
                        flDataIn[23] = 1e-6f;
                    }
                }

                // Corrective factors are read only while boMCDestr is true. RD mode with input 45
                // rounding to 0 at two decimals switches them off.
                if (MyGlobal.boRDEnabled && Math.Round(DataIn.flCalcIn[45], 2) == 0)
                {
                    boMCDestr = false;
                }

                // Counter-current when slot 26 rounds to 1 at two decimals: 1.004 gives true, 0.99
                // gives false.
                boCounterCurrent = Math.Round(flDataIn[26] - 1, 2) == 0;

                sNC = DataIn.sNC;
                sNC_ON = DataIn.sNC_ON;

                // An empty model name ends the call with E0015 before any database access.
                if (boCheckEmptyName(DataIn.sModel, ref lngError, ref sError)) return;

                // "ALL", in any case, rates every model of the series and circuit count found in
                // the database, with sModel "%" as the wildcard for the corrective-factor lookup.
                // Any other name must pass boCheckModName and is rated alone, with boSinglMod set.
                if (DataIn.sModel.ToUpper() == "ALL")
                {
                    sModel = "%";
                    CDBEvap.GetModelList_E(ref myDTModList, sSeries, sNC, sMainPath, cn, ref lngError, ref sError, "");
                    AssignModelList_E(myDTModList, ref sModelList, ref lngError, ref sError);
                }
                else
                {
                    sModel = DataIn.sModel;
                    if (!boCheckModName(sModel, ref lngError, ref sError)) return;
                    Array.Resize(ref sModelList, 1);
                    sModelList[0] = sModel;
                    boSinglMod = true;
                }
                sTubeMat = DataIn.sTubeMat;

                // The refrigerant code comes from slot 8, truncated toward zero by the cast.
                lngCode = (long)flDataIn[8];

                // Refrigerant availability, brine availability and tube compatibility are checked
                // in this order, and each failure ends the call with 500000. The brine check
                // writes its own sError.
                if (!cGenUtil.RefrigerantIsAvailable(lngCode, MyGlobal.E_REF))
                {
                    lngError = 500000L;
                    sError = cExceptions.FormatMessage("", "E0003", null, null, -999);
                    return;
                }

                if (!cGenUtil.BrineIsAvailable(flDataIn[1], flDataIn[2], MyGlobal.E_BRINE, ref sError))
                {
                    lngError = 500000L;
                    return;
                }

                if (!cGenUtil.CheckTubeCompatibility(sTubeMat, lngCode))
                {
                    lngError = 500000L;
                    sError = cExceptions.FormatMessage("", "E0002", null, null, -999);
                    return;
                }
                // GetSQDModName appends this flag to SQD model names.
                AssignRefFlag(ref sRefFlag, lngCode);

                // Global check values are copied first; slots 19 and 20 are then set from inputs
                // 41 and 42.
                AssignFixedCheckValues_E(boEvap, flCHK, MyGlobal.flEvapCheck);
                AssignFCflags_E(boEvap, DataIn.flCalcIn[41], DataIn.flCalcIn[42], flCHK, MyGlobal.boRDEnabled);

                // For an evaporator TDew is flCHK[13]. It becomes the wall temperature that
                // SaveResult_E compares with output slots 73 and 74 to set the LT configuration.
                TDew = -999;
                if (boEvap) TDew = flCHK[13];

                // SetRef_E runs before CalculateTCond and the balance calls, which all go through
                // the same EDXR instance.
                SetRef_E(lngCode, ref lngError, ref sError);
                if (lngError != 0)
                    return;

                // Slots 20 and 171 are passed by reference so CalculateTCond can update them; both
                // being undefined gives E0035.
                CalculateTCond(ref flDataIn[20], ref flDataIn[171], ref lngError, ref sError);
                if (lngError != 0) return;

                // CheckInputData_E may fill slot 18 when it is undefined. It therefore runs before
                // MainInput_E and CheckBalanceInputData_E, which both read slot 18.
                if (!CheckInputData_E(flDataIn, flCHK, boEvap, ref sError, ref lngError))
                    return;

                // Each step returns false with lngError and sError set, and the call stops at the
                // first failure.
                if (!MainInput_E(flDataIn, ref sError, ref lngError))
                    return;

                if (!ThermalBalance_E(flDataIn, boOtherFl, boEvap, ref sError, ref lngError))
                    return;

                // Series check values from the database are bounded by the current flCHK[8] and
                // flCHK[12]. User shell and tube pressure-drop limits then override flCHK[23] to
                // flCHK[25].
                CDBEvap.GetSeriesChkVal_E(ref myDTchkv, sSeries, sMainPath, cn, ref lngError, ref sError, "");

                AssignSeriesChkVal_E(sSeries, myDTchkv, ref flCHK[8], ref flCHK[12]);
                CompleteSeriesChkVal_E(DataIn, ref flCHK, ref sError);

                // T2phase is still flUNDEF here. CheckBalanceInputData_E reads it only on the
                // non-evaporator co-current branch, which boEvap = true never takes.
                if (!CheckBalanceInputData_E(flDataIn[12], flDataIn[13], flDataIn[18], flDataIn[19],
                                                T2phase, boCounterCurrent, boEvap, flCHK, ref sError, ref lngError))
                    return;

                // CheckSeriesVSTMin returns false only outside RD mode. The error code is set here
                // because that method sets only the message.
                if (!CheckSeriesVSTMin(MyGlobal.boRDEnabled, flDataIn[18], flDataIn[13], flCHK[6], ref sError, ref lngError))
                {
                    lngError = 500000L;
                    return;
                }

                // When the coefficient files exist, they fill slots 154 onward and 130 to 153.
                // Read errors stay inside these methods.
                GetDistCoeff(sMainPath, ref flDataIn, strDecSep, strDecSepForbid);
                GetOilCoeff(sMainPath, ref flDataIn, strDecSep, strDecSepForbid);

                // For SQD, the corrective factors are read once for model "ALL", and slot 111
                // becomes the product of the factor with slots 122 and 123. Other series read the
                // factors per distribution inside the loops.
                if (boSQD)
                {
                    if (boMCDestr)
                    {
                        if (!AssignCorrectiveFactors_E(sSeries, "ALL", cDllConsts.flUNDEF, boEvap, lngCode, ref flDataIn[111], ref flDataIn[112], ref flDataIn[122], ref flDataIn[123], sMainPath, cn, ref lngError, ref sError))
                            return;
                        flDataIn[111] = flDataIn[111] * flDataIn[122] * flDataIn[123];
                    }
                }

                // Builds the tolerance bands used by FilterResultList and by the TeDEW and DpRef
                // checks. The ref arguments also write back into flCHK[23], DgRefHgh and
                // flCHK[25].
                AssignResultFilterValues_E(ref CRTol_Evap, ref flCHK[23], ref DgRefHgh, ref flCHK[25], flCHK[24], DgRefLow, flDataIn[18], boSinglMod);
                // Vt_max is 1.1 times flCHK[7], or 22 when flCHK[7] is negative.
                GetVTubeMax_NextCalculation_E(ref Vt_max, flCHK[7]);
                // Fast-delivery mode applies only to multi-model searches with input 65 positive.
                boFastDelProd = GetFastDelProdBool(boSinglMod, DataIn.flCalcIn[65]);

                // The property inputs are slots 18 to 22 in order; prPsi and hiVapor start at 0.
                double hi = flDataIn[18],
                       fluidHO = flDataIn[19],
                       Tsup = flDataIn[20],
                       TSat = flDataIn[21],
                       Pr = flDataIn[22],
                       prPsi = 0,
                       hiVapor = 0;

                // flpp carries the refrigerant code into CalcTPh_E and later into each SQD rating.
                cPProp prop = new cPProp();
                cFluidPP flpp = new cFluidPP();
                flpp.lngCode = lngCode;

                // The call stops only on a positive lngError from the property routine.
                prop.CalcTPh_E(hi, fluidHO, Tsup, TSat, Pr, prPsi, hiVapor, flpp, ref lngError, ref sError, 1);

                if (lngError > 0)
                    return;

                // J starts at -1 so the first saved rating goes to GR[0]. J only grows, across all
                // models.
                J = -1;
                for (iModel = 0; iModel < sModelList.Length; iModel += 1)
                {
                    // Splits the model entry into shell ID, shell code, tube length, tube-length
                    // code, circuit counts, rows, baffles and distribution. For a named model it
                    // also overwrites sNC and sNC_ON.
                    AssignModelGeoParam(ref boSinglMod, DataIn, sModelList[iModel], out sModShell, out sModSize, out sModLeng, out sModLengCod, ref sNC, ref sNC_ON, out sModNrows, out sModNBaf, out sModDist, strDecSep, strDecSepForbid);
                    // Slots 174 and 173 (inputs 63 and 62) are rounded. A positive value in either
                    // ends single-model mode for this model and every later one.
                    plCodeCircN = (int)Math.Round(flDataIn[174], 0);
                    plWarning = (int)Math.Round(flDataIn[173], 0);

                    if (plWarning > 0 || plCodeCircN > 0)
                        boSinglMod = false;

                    // In single-model mode, fast delivery is turned off and the tolerance bands
                    // are rebuilt without limits.
                    if (boSinglMod)
                    {
                        boFastDelProd = false;
                        AssignResultFilterValues_E(ref CRTol_Evap, ref flCHK[23], ref DgRefHgh, ref flCHK[25], flCHK[24], DgRefLow, flDataIn[18], boSinglMod);
                    }

                    // Slot 125 gets the active circuit count, capped at the total: active "3" with
                    // total "2" gives 2.
                    flDataIn[125] = GetActiveCircuitsNumber(sNC_ON, sNC);

                    // A fixed tube length is divided by 1000 before the query; "2500" becomes
                    // "2.5".
                    if (sModLeng != "%")
                    {
                        Utilities.PassStringToFloat(sModLeng, strDecSep, strDecSepForbid, ref flTester);
                        sModLeng = Convert.ToString(flTester / 1000f);
                    }
                    // One query set fills the base, tube length, distribution, shell connection
                    // and notes tables for this model.
                    CDBEvap.GetAllModelsData_E(ref myDTBase, ref myDTTube, ref myDTDist, ref myDTShConn, ref myDTModNotes, sSeries, sModShell, sNC, sModLeng, sModDist, flDataIn[54], sMainPath, cn, ref lngError, ref sError, plCodeCircN, "");
                    if (lngError != 0) return;

                    // In fast-delivery mode, an empty notes table ends the call with E0750.
                    if (boFastDelProd)
                    {
                        Utilities.CheckDataTable(myDTModNotes, "E0750", ref lngError, ref sError);
                        if (lngError > 0) { return; }
                    }

                    // Without RD in a multi-model search, the distribution table is filtered on
                    // column Index with value "0" and then checked with code E0706. A positive
                    // lngError afterwards ends the call.
                    if (!MyGlobal.boRDEnabled && !boSinglMod)
                    {
                        Utilities.FilterTable(ref myDTDist, "0", "Index", -1);
                        Utilities.CheckDataTable(myDTDist, "E0706", ref lngError, ref sError);
                        if (lngError > 0) { return; }
                    }

                    // A fixed shell narrows the base table on ID_SHELL, with plWarning passed
                    // along.
                    if (sModShell != "%")
                    {
                        Utilities.FilterTable(ref myDTBase, sModShell, "ID_SHELL", plWarning);
                    }

                    // Flags start true for each model, so pruning from the previous model does not
                    // carry over. Bounds and markers are not reset here.
                    BoolCalcNextReset(ref myCNextCalc);

                    iShellPrev = 0;

                    // Shell loop. Each base row reloads the geometry into flDataIn before the
                    // flags from the previous shell are tested.
                    for (iShell = 0; iShell < myDTBase.Rows.Count; iShell += 1)
                    {
                        myDTRbase = myDTBase.Rows[iShell];

                        AssignInputData_E(boEvap, myDTRbase, flDataIn, ref sNumBaff, ref NtotB, ref sNumRowsB, ref lngError, ref sError);
                        if (lngError != 0) return;

                        // When NROWS was a list, slot 101 holds its largest row count.
                        if (!string.IsNullOrEmpty(sNumRowsB))
                        {
                            Utilities.SplitString(ref flNRC, sNumRowsB, strDecSep, strDecSepForbid);
                            Utilities.SortArray(flNRC, "DESC");
                            flDataIn[101] = flNRC.Max();
                        }
                        // NT is split into the tube-count list and sorted descending, so it pairs
                        // with the row list by index.
                        Utilities.SplitString(ref flTube, NtotB, strDecSep, strDecSepForbid);
                        Utilities.SortArray(flTube, "DESC");

                        // From the second shell of a multi-model search, the flags left by the
                        // last rating decide what happens. A cleared ConTubOut or NozzleShell ends
                        // the shell loop. A cleared velocity maximum ends it too when the previous
                        // row loop stopped at index 1 or lower; iRow still holds that index.
                        if (!boSinglMod && iShell > 0)
                        {
                            if (!myCNextCalc.ConTubOut || !myCNextCalc.NozzleShell)
                                break;
                            if (!myCNextCalc.tVMax)
                            {
                                if (iRow <= 1) break;
                                myCNextCalc.tVMax = true;
                            }
                            if (!myCNextCalc.shVFRMax)
                            {
                                // A flow maximum found on an earlier shell is rescaled to the new
                                // diameter and forced odd: ceil((BafShVFRMax + 1) * slot46 / Ds -
                                // 1). Example: bound 9, slot 46 = 0.5 and Ds 0.4 give ceil(11.5) =
                                // 12, raised to 13. The raw bounds then reopen.
                                MaxBafVFR_Shell = Convert.ToSingle(Math.Ceiling((BafShVFRMax + 1f) * flDataIn[46] / Ds - 1f));
                                if ((MaxBafVFR_Shell % 2f) == 0f) MaxBafVFR_Shell += 1;
                                myCNextCalc.shVFRMax = true;
                                BafShVFRMax = 1E+35F;
                                MaxBafVFR_TubeL = 1E+35F;
                            }
                            if (!myCNextCalc.ShellDpMax)
                            {
                                // Same rescaling for the pressure-drop maximum recorded in
                                // BafShDpMax.
                                MaxBafDp_Shell = Convert.ToSingle(Math.Ceiling((BafShDpMax + 1f) * flDataIn[46] / Ds - 1f));
                                if ((MaxBafDp_Shell % 2f) == 0f) MaxBafDp_Shell += 1;
                                myCNextCalc.ShellDpMax = true;
                                BafShDpMax = 1E+35F;
                                MaxBafDp_TubeL = 1E+35F;
                            }
                            if (!myCNextCalc.ShellDpMin)
                            {
                                // The minimum is rescaled with floor and lowered to an odd value:
                                // bound 5 with ratio 1.25 gives floor(6.5) = 6, then 5.
                                MinBafDp_Shell = Convert.ToSingle(Math.Floor((BafShDpMin + 1f) * flDataIn[46] / Ds - 1f));
                                if ((MinBafDp_Shell % 2f) == 0f) MinBafDp_Shell -= 1;
                                myCNextCalc.ShellDpMin = true;
                                BafShDpMin = 0;
                                MinBafDp_TubeL = 0;
                            }

                            // The remaining flags are restored, so the new shell starts clean
                            // apart from the recorded bounds.
                            myCNextCalc.Distr = true;
                            myCNextCalc.DpRefMAX = true;
                            myCNextCalc.shVFRMax = true;
                            myCNextCalc.tVMin = true;
                            myCNextCalc.TeMAX = true;
                            myCNextCalc.NozzleShell = true;
                        }

                        iTubeLPrev = 0;
                        // Tube-length loop. It applies the same bound rescaling as the shell loop,
                        // using the length ratio slot54 / Lt.
                        for (iTubeL = 0; iTubeL < myDTTube.Rows.Count; iTubeL += 1)
                        {
                            // With a tube-length code from the model name, the matching row is
                            // taken and iTubeL is set to the row count. The body therefore runs
                            // once, and later tests see iTubeL at that value.
                            if (!string.IsNullOrEmpty(sModLengCod))
                            {
                                myDTRtube = myDTTube.Select("ID_TUBEL = " + sModLengCod)[iTubeL];
                                iTubeL = myDTTube.Rows.Count;
                            }
                            else
                            {
                                myDTRtube = myDTTube.Rows[iTubeL];
                            }

                            // Slot 54 must be set before AssignShConnData_E and the rescaling
                            // below, which both read it.
                            AssignTubeLength_E(myDTRtube, ref flDataIn[54], ref lngError, ref sError);
                            if (!boSinglMod && (iTubeL > 0))
                            {
                                if (!myCNextCalc.tVMax)
                                {
                                    if (iRow <= 1) break;
                                    myCNextCalc.tVMax = true;
                                }
                                if (!myCNextCalc.shVFRMax)
                                {
                                    MaxBafVFR_TubeL = Convert.ToSingle(Math.Ceiling((BafShVFRMax + 1f) * flDataIn[54] / Lt - 1f));
                                    if ((MaxBafVFR_TubeL % 2f) == 0f) MaxBafVFR_TubeL += 1;
                                    myCNextCalc.shVFRMax = true;
                                    BafShVFRMax = 1E+35F;
                                }
                                if (!myCNextCalc.ShellDpMax)
                                {
                                    MaxBafDp_TubeL = Convert.ToSingle(Math.Ceiling((BafShDpMax + 1f) * flDataIn[54] / Lt - 1f));
                                    if ((MaxBafDp_TubeL % 2f) == 0f) MaxBafDp_TubeL += 1;
                                    myCNextCalc.ShellDpMax = true;
                                    BafShDpMax = 1E+35F;
                                }
                                // A cleared TeMAX ends the tube-length loop when the last
                                // distribution loop stopped at index 1 or lower; otherwise the
                                // flag is restored.
                                if (!myCNextCalc.TeMAX)
                                {
                                    if (iDist <= 1) break;
                                    myCNextCalc.TeMAX = true;
                                }
                                if (!myCNextCalc.ShellDpMin)
                                {
                                    MinBafDp_TubeL = Convert.ToSingle(Math.Floor((BafShDpMin + 1f) * flDataIn[54] / Lt - 1f));
                                    if ((MinBafDp_TubeL % 2f) == 0f) MinBafDp_TubeL -= 1;
                                    myCNextCalc.ShellDpMin = true;
                                    BafShDpMin = 0;
                                }
                                myCNextCalc.ConTubOut = true;
                                myCNextCalc.Distr = true;
                                myCNextCalc.DpRefMAX = true;
                                myCNextCalc.tVMin = true;
                                myCNextCalc.DpRefMIN = true;
                                myCNextCalc.TeMIN = true;
                                myCNextCalc.NozzleShell = true;
                            }

                            // The shell connection and baffle lists depend on the current tube
                            // length, so they are reloaded for each length.
                            AssignShConnData_E(myDTShConn, flDataIn, ref sShConn, myDTRbase["DEXT"], ref sNumBaff, ref NBaffle, ref flNbaffleStd, strDecSep, strDecSepForbid, ref lngError, ref sError);
                            if (lngError != 0)
                                return;

                            // A numeric row count from the model name narrows both lists to one
                            // entry. On failure, a multi-model search clears the error and
                            // continues with empty lists, while a single model ends the call.
                            if (cDLLUtil.IsNumeric(sModNrows))
                            {
                                AssignTubeRows(ref flNRC, ref flTube, sModNrows, ref lngError, ref sError);
                                if (lngError != 0)
                                {
                                    if (!boSinglMod) Utilities.InitRoutine(ref sError, ref lngError);
                                    else return;
                                }
                            }

                            // The TeMIN markers are reset for each tube length.
                            iRowPrev = 0;
                            iRowTeMin = 0;
                            iDistTeMin = -1;
                            BafTeMin = 0;
                            for (iRow = 0; iRow < flNRC.Length; iRow += 1)
                            {
                                // From the second row count on, a cleared velocity maximum, nozzle
                                // or connection flag ends the row loop; otherwise all flags are
                                // restored for the next row.
                                if (!boSinglMod && iRow > 0)
                                {
                                    if (!myCNextCalc.tVMax || !myCNextCalc.NozzleShell || !myCNextCalc.ConTubOut)
                                    {
                                        break;
                                    }
                                    myCNextCalc.Distr = true;
                                    myCNextCalc.DpRefMAX = true;
                                    myCNextCalc.tVMin = true;
                                    myCNextCalc.DpRefMIN = true;
                                    myCNextCalc.TeMAX = true;
                                    myCNextCalc.shVFRMax = true;
                                    myCNextCalc.ShellDpMax = true;
                                    myCNextCalc.ShellDpMin = true;
                                    myCNextCalc.NozzleShell = true;
                                }

                                // Row count and tube count come from the same index of lists
                                // sorted descending; rows {8,6} and tubes {50,40} rate 8 rows with
                                // 50 tubes first.
                                flDataIn[100] = flNRC[iRow];
                                flDataIn[99] = flTube[iRow];
                                // A fixed baffle count from the model name replaces the list with
                                // that single value.
                                if (sModNBaf != "%")
                                {
                                    Array.Resize(ref NBaffle, 1);
                                    NBaffle[0] = Convert.ToSingle(sModNBaf);
                                }
                                // The DpRefMIN marker is reset for each row count.
                                iDistDpRefMin = -1;
                                BafDpRefMin = 1E+35F;
                                // Baffle loop; slot 87 holds the count being rated.
                                for (iBaf = 0; iBaf < NBaffle.Length; iBaf += 1)
                                {
                                    flDataIn[87] = NBaffle[iBaf];
                                    if (!boSinglMod)
                                    {
                                        // Once past the row where the flow maximum was recorded,
                                        // baffle counts at or above it are not rated. shVFRMax is
                                        // cleared so the next shell or length rescales the bound,
                                        // and the loop stops.
                                        if (iRow > iRowPrev && NBaffle[iBaf] >= BafShVFRMax)
                                        {
                                            myCNextCalc.shVFRMax = false;
                                            break;
                                        }
                                        if (iBaf > 0)
                                        {
                                            // Once the shell or tube-length index has moved past
                                            // the one where a bound was recorded, a count above a
                                            // rescaled maximum, or at or below a rescaled minimum,
                                            // ends the baffle loop. Entries later in the list are
                                            // not rated.
                                            if ((iShell > iShellPrev && (NBaffle[iBaf] > MaxBafVFR_Shell || NBaffle[iBaf] > MaxBafDp_Shell || NBaffle[iBaf] <= MinBafDp_Shell)) || (iTubeL > iTubeLPrev && (NBaffle[iBaf] > MaxBafVFR_TubeL || NBaffle[iBaf] > MaxBafDp_TubeL || NBaffle[iBaf] <= MinBafDp_TubeL)))
                                                break;
                                            // Once past the recorded row, the raw flow maximum and
                                            // pressure-drop minimum also bound the count.
                                            if (iRow > iRowPrev)
                                            {
                                                if (NBaffle[iBaf] > BafShVFRMax || NBaffle[iBaf] <= BafShDpMin)
                                                    break;
                                                myCNextCalc.ShellDpMin = true;
                                            }
                                            // A cleared nozzle flag or either velocity flag ends
                                            // the baffle loop.
                                            if (!myCNextCalc.NozzleShell || !myCNextCalc.tVMax || !myCNextCalc.tVMin)
                                                break;
                                            // When the last rating cleared shVFRMax, the previous
                                            // baffle count becomes the bound. The current row,
                                            // length and shell indices and the values of slots 54
                                            // and 46 are stored for rescaling. The flag stays
                                            // cleared so the outer loops apply the bound.
                                            if (!myCNextCalc.shVFRMax)
                                            {
                                                BafShVFRMax = NBaffle[iBaf - 1];
                                                iRowPrev = iRow;
                                                iTubeLPrev = iTubeL;
                                                Lt = flDataIn[54];
                                                iShellPrev = iShell;
                                                Ds = flDataIn[46];
                                                break;
                                            }
                                            // A cleared TeMAX ends the baffle loop when the last
                                            // distribution loop stopped at index 1 or lower.
                                            if (!myCNextCalc.TeMAX)
                                            {
                                                if (iDist <= 1) break;
                                                myCNextCalc.TeMAX = true;
                                            }
                                            // Same recording as above, for the shell pressure-drop
                                            // maximum.
                                            if (!myCNextCalc.ShellDpMax)
                                            {
                                                BafShDpMax = NBaffle[iBaf - 1];
                                                iRowPrev = iRow;
                                                iTubeLPrev = iTubeL;
                                                Lt = flDataIn[54];
                                                iShellPrev = iShell;
                                                Ds = flDataIn[46];
                                                break;
                                            }
                                            myCNextCalc.Distr = true;
                                            myCNextCalc.TeMIN = true;
                                            myCNextCalc.DpRefMAX = true;
                                            myCNextCalc.DpRefMIN = true;
                                            myCNextCalc.ShellDpMin = true;
                                            myCNextCalc.ConTubOut = true;
                                            myCNextCalc.NozzleShell = true;
                                        }
                                    }

                                    // iDistMaxDp is reset for each baffle count. A value recorded
                                    // below limits the distributions rated after a shell change.
                                    iDistMaxDp = 0;
                                    for (iDist = 0; iDist < myDTDist.Rows.Count; iDist += 1)
                                    {
                                        if (!boSinglMod)
                                        {
                                            // Distributions up to iDistDpRefMin, recorded when
                                            // DpRefMIN was cleared at a lower baffle count, are
                                            // skipped. Example: iDistDpRefMin 2 moves iDist from 0
                                            // to 3, and with three rows the loop ends.
                                            if (NBaffle[iBaf] > BafDpRefMin && iDist <= iDistDpRefMin)
                                            {
                                                iDist = iDistDpRefMin + 1;
                                                if ((iDist - myDTDist.Rows.Count) == 0) break;
                                            }
                                            // Likewise, for later rows, distributions up to
                                            // iDistTeMin are skipped when the baffle count does
                                            // not exceed BafTeMin.
                                            if (iRow > iRowTeMin && NBaffle[iBaf] <= BafTeMin && iDist <= iDistTeMin)
                                            {
                                                iDist = iDistTeMin + 1;
                                                if ((iDist - myDTDist.Rows.Count) == 0) break;
                                            }
                                            if (iDist > 0)
                                            {
                                                // After a shell change, with iDistMaxDp set,
                                                // distributions beyond iDistMaxDp are not rated.
                                                if (iShellPrev > 0 && iDistMaxDp > 0 && iShell > iShellPrev && iDist > iDistMaxDp)
                                                    break;
                                                // A cleared Distr or DpRefMAX records the previous
                                                // distribution in iDistMaxDp and ends the
                                                // distribution loop.
                                                if (!myCNextCalc.Distr || !myCNextCalc.DpRefMAX)
                                                {
                                                    iDistMaxDp = iDist - 1;
                                                    break;
                                                }
                                                if (!myCNextCalc.shVFRMax || !myCNextCalc.ShellDpMax)
                                                {
                                                    break;
                                                }
                                                // A cleared ShellDpMin stores the current baffle
                                                // count and row as the minimum bound for the next
                                                // row count and ends the loop; otherwise both are
                                                // cleared.
                                                if (!myCNextCalc.ShellDpMin)
                                                {
                                                    BafShDpMin = NBaffle[iBaf];
                                                    iRowPrev = iRow;
                                                    break;
                                                }
                                                BafShDpMin = 0;
                                                iRowPrev = 0;
                                                if (!myCNextCalc.tVMax || !myCNextCalc.tVMin || !myCNextCalc.NozzleShell || !myCNextCalc.TeMAX)
                                                    break;
                                                // A cleared TeMIN records the previous distribution,
                                                // this baffle count and this row for the skip test
                                                // above, then restores the flag.
                                                if (!myCNextCalc.TeMIN)
                                                {
                                                    iDistTeMin = iDist - 1;
                                                    BafTeMin = NBaffle[iBaf];
                                                    iRowTeMin = iRow;
                                                    myCNextCalc.TeMIN = true;
                                                }
                                                // A cleared DpRefMIN records the previous
                                                // distribution and this baffle count for the first
                                                // skip test.
                                                if (!myCNextCalc.DpRefMIN)
                                                {
                                                    iDistDpRefMin = iDist - 1;
                                                    BafDpRefMin = NBaffle[iBaf];
                                                    myCNextCalc.DpRefMIN = true;
                                                }
                                                myCNextCalc.ConTubOut = true;
                                            }

                                        }
                                        myDTR = myDTDist.Rows[iDist];
                                        AssignDistrData_E(myDTR, flDataIn, ref lngError, ref sError);

                                        // For series other than SQD, the corrective factors are
                                        // read for each distribution using sModel ("%" in an ALL
                                        // search) and multiplied into slot 111. A failed lookup
                                        // ends the call.
                                        if (!boSQD)
                                        {
                                            if (boMCDestr)
                                            {
                                                if (!AssignCorrectiveFactors_E(sSeries, sModel, cDllConsts.flUNDEF, boEvap, lngCode, ref flDataIn[111], ref flDataIn[112], ref flDataIn[122], ref flDataIn[123], sMainPath, cn, ref lngError, ref sError))
                                                    return;
                                                flDataIn[111] = flDataIn[111] * flDataIn[122] * flDataIn[123];
                                            }
                                        }

                                        // Name parts. Row and baffle counts are padded to two
                                        // digits, so 7 becomes "07".
                                        sShellDE = System.Convert.ToString(myDTRbase["DEXT"]);
                                        TubeL = System.Convert.ToString(myDTRtube["ID_TUBEL"]);
                                        sNumRows = flDataIn[100].ToString("00");
                                        NumBaff = flDataIn[87].ToString("00");

                                        sDist = Convert.ToString(myDTR["DISTR_CODE"]);
                                        // All three delivery-time checks update boDatesOK; a false
                                        // result marks the result with "X".
                                        boDatesOK = false;
                                        sDelTime = "";

                                        CDeliveryTime.FlagDelTimeBaf(flDataIn[87], flNbaffleStd, ref boDatesOK);
                                        CDeliveryTime.FlagDelTimeDistr(myDTR, ref boDatesOK);
                                        CDeliveryTime.FlagDeliveryTime(myDTModNotes, sShellDE, sNC, TubeL, sNumRows, ref boDatesOK, strDecSep, strDecSepForbid, ref lngError, ref sError);

                                        if (!boDatesOK)
                                            sDelTime = "X";
                                        else
                                            sDelTime = " ";

                                        // In fast-delivery mode, a combination whose dates check
                                        // succeeds is not rated and only the E0750 message is set;
                                        // otherwise the combination is rated.
                                        if (boFastDelProd & boDatesOK)
                                        {
                                            boExecuteResult = false;
                                            sMessage = cExceptions.FormatMessage("", "E0750", null, null, -999);
                                        }
                                        else
                                        {
                                            boExecuteResult = true;
                                        }

                                        if (boExecuteResult)
                                        {
                                            // The message and error code are cleared before each
                                            // rating, so warnings from one combination do not
                                            // reach the next.
                                            Utilities.InitRoutine(ref sMessage, ref lErr);
                                            // A fresh zero-filled output vector; only the SQD
                                            // series runs MakeSQDRating to fill it.
                                            flOUTOld = new float[280];
                                            if (boSQD)
                                            {
                                                EDXR.MakeSQDRating(flDataIn, flCHK, flOUTOld, flpp, ref lErr, ref sMessage);
                                            }

                                            cGenUtil.ClearDuplicates(ref sMessage);
                                            // J is advanced before saving, so SaveResult_E grows
                                            // GR by exactly one entry.
                                            J++;
                                            SaveResult_E(boEvap, MyGlobal.boRDEnabled, J, flOUTOld, TDew, ref GR, sSeries, sModel, sMainPath, strDecSep, strDecSepForbid, cn, ref lErr, ref sMessage, MyGlobal.iUNIT, MyGlobal.sEvaWarn);

                                            // The LT warning is added through FormatMessage, with
                                            // the current sError as its first argument.
                                            if (String.Equals(GR[J].sCFG, "LT", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                sError = cExceptions.FormatMessage(sError, "W0995", null, null, -999);
                                            }

                                            GR[J].sNC = sNC;
                                            GR[J].sNC_ON = sNC_ON;
                                            GR[J].sDelTime = sDelTime;
                                            // The stored model name is rebuilt from the rated
                                            // combination, and ComposeName_E receives an empty
                                            // sMod.
                                            GR[J].sModel = ComposeName_E(sSeries, sNC, strDecSep, strDecSepForbid, "", sShellDE, TubeL, sNumRows, NumBaff, sDist, GR[J].sCFG, sRefFlag);
                                            
                                            GR[J].Conn_sSh_IN = sShConn;
                                            GR[J].Conn_sSh_OUT = sShConn;
                                            GR[J].flShellDE = Convert.ToSingle(myDTRbase["DEXT"]);
                                            GR[J].flLength = flDataIn[54];
                                            GR[J].sNRowsC = sNumRows;
                                            GR[J].sDistr = sDist;
                                            GR[J].sTubeMaterial = sTubeMat;

                                            // Level 2 from SaveResult_E stops the whole search:
                                            // sError gets E0013 plus the first message, and
                                            // boFatalError breaks each enclosing loop below.
                                            boFatalError = CheckErrorAfterCalculation_E(GR[J].iErrLevel);

                                            if (boFatalError)
                                            {
                                                lngError = 500000L;
                                                sError = cExceptions.FormatMessage("", "E0013", null, null, -999);
                                                sError += GR[J].sMSG[0];
                                                break;
                                            }

                                            // CheckErrorNextCalculation_E resets eight flags from
                                            // the message codes first; the velocity, temperature
                                            // and pressure-drop checks that follow can only clear
                                            // flags. The last two checks run only for a valid
                                            // result.
                                            CheckErrorNextCalculation_E(boSQD, ref myCNextCalc, ref sMessage);

                                            CheckVTube_NextCalculation_E(boSQD, ref myCNextCalc, GR[J].flROUT[58], Vt_max);

                                            if (GR[J].boResult)
                                            {
                                                CheckTeDEW_NextCalculation_E(boSQD, ref myCNextCalc, GR[J].flROUT[74], CRTol_Evap);
                                                CheckDpRef_NextCalculation_E(boSQD, ref myCNextCalc, GR[J].flROUT[64], CRTol_Evap);
                                            }

                                        }

                                    }

                                    if (boFatalError) break;
                                }
                                if (boFatalError) break;
                            }

                            if (boFatalError) break;
                        }

                        if (boFatalError) break;

                    }
                    if (boFatalError) break;
                }

                // Post-processing runs only when at least one rating was saved.
                if (GR[0] != null)
                {
                    if (GR.GetUpperBound(0) >= 0)
                    {
                        // Results outside the margin window in column 226 are dropped, except on a
                        // development PC or in single-model mode. GR[0] is checked again because
                        // DropResults may change the array.
                        if (!MyGlobal.boDevPC && !boSinglMod)
                            cGenUtil.DropResults(ref GR, flMinRefDpVar, flMaxRefDpVar, iDropCol);

                        if (GR[0] != null)
                        {
                            // ExitLoops becomes true at the first valid result.
                            for (J = 0; J < GR.Length; J += 1)
                            {
                                if (GR[J].boResult)
                                {
                                    ExitLoops = true;
                                    break;
                                }
                            }
                            // Results are sorted by output slot 74 when any result is valid, or,
                            // in single-model mode, when GR holds exactly one result with a
                            // non-empty configuration.
                            if (ExitLoops || (GR.Length == 1 && GR[0].sCFG != "") & boSinglMod)
                            {
                                iLinkOut = 74;
                                cDLLUtil.SortResult(iLinkOut, GR, ref iChosModel);

                                // Tolerance filtering and the choice of iBest happen only when a
                                // valid result exists; a single invalid result is returned sorted
                                // but not filtered.
                                if (ExitLoops)
                                {
                                    cDLLUtil.FilterResultList(ref GR, iChosModel, CRTol_Evap, iLinkOut, DataIn.flCalcIn[18], ref lngError, ref sError);
                                    if (lngError != 0)
                                        return;
                                    cDLLUtil.GetResultsToShow(iLinkOut, ref GR, DgRefLow, DataIn.flCalcIn[18], ref iBest, ref sError);
                                }
                            }
                            else
                            {
                                // No usable result: lngError is 500000, with E0014 unless sError
                                // already holds a message.
                                lngError = 500000L;
                                if (string.IsNullOrEmpty(sError))
                                    sError = cExceptions.FormatMessage("", "E0014", null, null, -999);
                            }
                        }
                        else
                        {
                            lngError = 500000L;
                            if (string.IsNullOrEmpty(sError))
                                sError = cExceptions.FormatMessage("", "E0014", null, null, -999);
                        }
                    }
                }
                else
                {
                    lngError = 500000L;
                    if (string.IsNullOrEmpty(sError))
                        sError = cExceptions.FormatMessage("", "E0014", null, null, -999);
                }
            }

            catch (Exception ex) 
            {
                // Any exception ends the call, with its message in sError and its HResult as the
                // error code.
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", mySource);
                lngError = ex.HResult;
            }
        }

        /// <summary>
        /// Loads three coefficient lists from data\e_oilc.dat under the given path and copies them
        /// into flIN through AssignOilCFCoeff. Each line is one entry; comma-separated fields 1, 2
        /// and 3 are read and field 0 is not. A missing file skips the reading, and
        /// AssignOilCFCoeff is still called with the newly constructed coeff. Errors stay in local
        /// variables and do not reach the caller.
        /// </summary>
        private void GetOilCoeff(string sFile,ref float[] flIN, string strDecSep, string strDecSepForbid)
        {
            CCFCoeff coeff = new CCFCoeff();
            double D = 0, G = 0, T = 0;
            int i = -1;
            long lngErr = 0;
            string sErrMsg = "", 
                sCoeffFilePath = "";
            string[] DGT = new string[6];
            string mySource = "GetOilCoeff";

            try
            {
                sCoeffFilePath = sFile + "data\\e_oilc.dat";
                if (System.IO.File.Exists(sCoeffFilePath))
                {
                    // ReadCrptDataFile fills DGT by reference, so the array's length after the
                    // call sets the loop count.
                    cDataCrpt.ReadCrptDataFile(sCoeffFilePath, ref DGT, ref sErrMsg, ref lngErr);
                    if (lngErr != 0) return;

                    for (i = 0; i < DGT.Length; i++)
                    {
                        // The three arrays grow by one per line, so their lengths match the line
                        // count.
                        Array.Resize(ref coeff.Dist, i+1);
                        Array.Resize(ref coeff.GRef, i+1);
                        Array.Resize(ref coeff.Theo, i+1);

                        string[] strsCopy = DGT[i].Split(',');

                        // PassStringToDouble applies the caller's decimal separator rules. A line
                        // with fewer than four fields throws and ends the read.
                        Utilities.PassStringToDouble(strsCopy[1], strDecSep, strDecSepForbid, ref D);
                        Utilities.PassStringToDouble(strsCopy[2], strDecSep, strDecSepForbid, ref G);
                        Utilities.PassStringToDouble(strsCopy[3], strDecSep, strDecSepForbid, ref T);

                        coeff.Dist[i] = D;
                        coeff.GRef[i] = G;
                        coeff.Theo[i] = T;
                    }                       
                }
                AssignOilCFCoeff(flIN, coeff, ref lngErr, ref sErrMsg);
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Writes the lists into three blocks of flIN: Theo at 130 + i, Dist at 138 + i and GRef at
        /// 146 + i. The blocks start eight slots apart, so six entries fill 130–135, 138–143 and
        /// 146–151. The loop count comes from Dist.
        /// </summary>
        private void AssignOilCFCoeff(float[] flIN, CCFCoeff Oilcoeff, ref long lngErr, ref string sErrMsg)
        {
            int i = -1;
            string mySource = "AssignOilCFCoeff";
            try
            {
                for (i = 0; i < Oilcoeff.Dist.Length; i++)
                {
                    flIN[138 + i] = Convert.ToSingle(Oilcoeff.Dist[i]);
                    flIN[146 + i] = Convert.ToSingle(Oilcoeff.GRef[i]);
                    flIN[130 + i] = Convert.ToSingle(Oilcoeff.Theo[i]);
                }
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Same pattern as GetOilCoeff for data\e_distc.dat, reading fields 1 and 2 of each line
        /// into GRef and X.
        /// </summary>
        private void GetDistCoeff(string sFile, ref float[] flIN, string strDecSep, string strDecSepForbid)
        {
            CCFCoeff coeff = new CCFCoeff();
            double G = 0, X = 0;
            int i = -1;
            long lngErr = 0;
            string sErrMsg = "", sCoeffFilePath = "";
            string[] GX = new string[6];
            string mySource = "GetDistCoeff";

            try
            {
                sCoeffFilePath = sFile + "data\\e_distc.dat";
                if (System.IO.File.Exists(sCoeffFilePath))
                {
                    cDataCrpt.ReadCrptDataFile(sCoeffFilePath, ref GX, ref sErrMsg, ref lngErr);
                    if (lngErr != 0) return;

                    for (i = 0; i < GX.Length; i++)
                    {
                        Array.Resize(ref coeff.GRef, i+1);
                        Array.Resize(ref coeff.X, i+1);

                        string[] strsCopy = GX[i].Split(',');

                        Utilities.PassStringToDouble(strsCopy[1], strDecSep, strDecSepForbid, ref G);
                        Utilities.PassStringToDouble(strsCopy[2], strDecSep, strDecSepForbid, ref X);

                        coeff.GRef[i] = G;
                        coeff.X[i] = X;
                    }
                }
                AssignDistCFCoeff(flIN, coeff, ref lngErr, ref sErrMsg);
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Writes GRef at 154 + i and X at 162 + i, counting by the length of X.
        /// </summary>
        private void AssignDistCFCoeff(float[] flIN, CCFCoeff DistCoeff, ref long lngErr, ref string sErrMsg)
        {
            int i = -1;
            string mySource = "AssignDistCFCoeff";

            try
            {
                for (i = 0; i < DistCoeff.X.Length; i++)
                {
                    flIN[154 + i] = Convert.ToSingle(DistCoeff.GRef[i]);
                    flIN[162 + i] = Convert.ToSingle(DistCoeff.X[i]);
                }
            }

            catch (Exception ex) 
            {
                cExceptions.ManageError(mySource, ex, ref lngErr, ref sErrMsg);
            }
        }

        /// <summary>
        /// Looks up corrective factors for a series, a model and a refrigerant code. Corr_K,
        /// flComCor and flCustCorr default to 1 and Corr_DP to flCorrDP, and the defaults stand
        /// when no row is chosen. With lngAll negative (the default), the first row whose REFCODE
        /// list contains lngCode wins, else the first row with ALL = 1. With lngAll set, only the
        /// first row is tested and a miss is error E0031. Returns false on a database error, on
        /// E0031 or on an exception.
        /// </summary>
        private bool AssignCorrectiveFactors_E(string sSeries, string sModel, float flCorrDP, bool boEvap, long lngCode,
                                               ref float Corr_K, ref float Corr_DP, ref float flComCor, ref float flCustCorr, string sMainPath,
                                               OleDbConnection cn, ref long lngError, ref string sError, long lngAll = -1, string sDataSource = "")
        {
            DataTable myDT = new DataTable();
            bool boResultOK = true;
            int n = 0, h = -1, m = 0, k = -1;
            string sCodes = "";
            string[] strREFS = new string[1] { "" };
            const string mySource = "AssignCorrectiveFactors_E";

            // Defaults are set before the try, so every return path leaves defined values.
            Corr_K = 1;
            flComCor = 1;
            flCustCorr = 1;
            Corr_DP = flCorrDP;

            try
            {
                CDBEvap.GetCorrectiveFactors_E(boEvap, ref myDT, sSeries, sModel, sMainPath, cn, ref lngError, ref sError, "");
                if (lngError > 0)
                {
                    return false;
                }

                // No rows means success with the defaults.
                if (myDT.Rows.Count == 0)
                {
                    myDT = null;
                    return boResultOK;
                }

                if (lngAll < 0)
                {
                    for (h = 0; h < myDT.Rows.Count; h++)
                    {
                        // REFCODE holds codes separated by '/'; "12/34/56" with lngCode 34 matches
                        // this row. Every part must parse as an integer, or Convert throws.
                        sCodes = Convert.ToString(myDT.Rows[h]["REFCODE"]);
                        foreach (char num in sCodes)
                        {
                            if (num == '/')
                                n++;
                        }

                        Array.Resize(ref strREFS, n + 1);
                        strREFS = sCodes.Split('/');

                        for (m = 0; m < strREFS.Length; m++)
                        {
                            if (Convert.ToInt32(strREFS[m]) == lngCode)
                            {
                                k = h;
                                break;
                            }
                        }

                        if (k > -1) break;
                    }

                    // Without a code match, the first row flagged ALL = 1 is used. sError is set
                    // to E0032 while rows without that flag are passed over.
                    if (k < 0)
                    {
                        for (h = 0; h < myDT.Rows.Count; h++)
                        {
                            if (Convert.ToInt16(myDT.Rows[h]["ALL"]) == 1)
                            {
                                k = h;
                                break;
                            }

                            sError = cExceptions.FormatMessage("", "E0032", null, null, -999);
                        }
                    }
                }
                else
                {
                    // With lngAll set, the loop ends after the first row either way: a match
                    // selects it, and a miss sets E0031 with lngAll formatted to two decimals.
                    for (h = 0; h < myDT.Rows.Count; h++)
                    {
                        sCodes = Convert.ToString(myDT.Rows[h]["REFCODE"]);
                        foreach (char num in sCodes)
                        {
                            if (num == '/')
                                n++;
                        }

                        Array.Resize(ref strREFS, n + 1);
                        strREFS = sCodes.Split('/');

                        for (m = 0; m < strREFS.Length; m++)
                        {
                            if (Convert.ToInt32(strREFS[m]) == lngCode)
                            {
                                k = h;
                                break;
                            }
                        }

                        if (k > -1)
                        {
                            break;
                        }
                        else
                        {
                            boResultOK = false;
                            lngError = 500000L;
                            sError = cExceptions.FormatMessage("", "E0031", lngAll.ToString("0.00"), null, -999);
                            break;
                        }
                    }
                }

                // The three factors come from columns FACTOR, COMM_CF and CF_CUST; callers
                // multiply them into one value in slot 111.
                if (k > -1)
                {
                    Corr_K = Convert.ToSingle(myDT.Rows[k]["FACTOR"]);
                    flComCor = Convert.ToSingle(myDT.Rows[k]["COMM_CF"]);
                    flCustCorr = Convert.ToSingle(myDT.Rows[k]["CF_CUST"]);
                }
                myDT = null;
                return boResultOK;
            }

            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
                boResultOK = false;
                return boResultOK;
            }
            finally
            {
                myDT = null;
            }
        }

        /// <summary>
        /// Grades a rating's messages. Level -1 means nothing relevant, 0 warnings to show, 1 an
        /// error, and 2 a code from the fatal list. With lngErr 0, every message line in sEMsg
        /// containing a display code from AssignWarningToShow_E is gathered; any match gives level
        /// 0. Without RD, sErrMsg is replaced by the gathered lines, which is empty when none
        /// match. A nonzero lngErr gives level 1, raised to 2 when sErrMsg contains any fatal code.
        /// </summary>
        private int GetErrorLevel_E(bool boEvap, bool boRDEnabled, string[] sEvaWarn, ref long lngErr, ref string sErrMsg, string[] sEMsg)
        {
            int iErrLevel = -1, i = -1, j = -1;
            string sErr = "";
            string[] FatalWarnings = new string[29];
            string[] Warnings = new string[0];

            if (lngErr == 0)
            {
                AssignWarningToShow_E(ref Warnings, sEvaWarn);

                // The outer loop runs over codes and the inner over message lines, so lines are
                // grouped in code order. A line matching two codes is appended twice.
                for (i = 0; i < Warnings.Length; i+=1)
                {
                    for (j = 0; j < sEMsg.Length; j+=1)
                    {
                        if (sEMsg[j].Contains(Warnings[i]))
                        {
                            if (iErrLevel != 0)
                            {
                                iErrLevel = 0;
                            }
                            sErr += sEMsg[j];
                        }
                    }
                }

                if (!boRDEnabled)
                {
                    sErrMsg = "";
                    sErrMsg = sErr;
                }

                return iErrLevel;
            }
            else
            {
                // SaveResult_E calls this only with lngErr 0 or 500000, so levels 1 and 2 come
                // from the 500000 case.
                iErrLevel = 1;
                FatalWarnings[0] = "W5500";
                FatalWarnings[1] = "W5501";
                FatalWarnings[2] = "W5505";
                FatalWarnings[3] = "W5506";
                FatalWarnings[4] = "W5507";
                FatalWarnings[5] = "W5508";
                FatalWarnings[6] = "W5517";
                FatalWarnings[7] = "W5518";
                FatalWarnings[8] = "W5524";
                FatalWarnings[9] = "W5525";
                FatalWarnings[10] = "W5532";
                FatalWarnings[11] = "W5542";
                FatalWarnings[12] = "W5010";
                FatalWarnings[13] = "W5560";
                FatalWarnings[14] = "W5561";
                FatalWarnings[15] = "W5562";
                FatalWarnings[16] = "W5563";
                FatalWarnings[17] = "W5564";
                FatalWarnings[18] = "W5565";
                FatalWarnings[19] = "W5566";
                FatalWarnings[20] = "W5567";
                FatalWarnings[21] = "W5015";
                FatalWarnings[22] = "W5016";
                FatalWarnings[23] = "W5021";
                FatalWarnings[24] = "W5010";
                FatalWarnings[25] = "W5008";
                FatalWarnings[26] = "W5011";
                FatalWarnings[27] = "W5570";
                FatalWarnings[28] = "W5576";

                // This is a substring match: any occurrence of a listed code in sErrMsg makes the
                // result fatal, and EvapDXCalc then stops all loops.
                for (i = 0; i < FatalWarnings.Length; i+=1)
                {
                    if (sErrMsg.Contains(FatalWarnings[i]))
                    {
                        iErrLevel = 2;
                        return iErrLevel;
                    }
                }
                return iErrLevel;
            }
        }

        /// <summary>
        /// Builds the display list as the global codes followed by four fixed codes. sWarn's length
        /// becomes sEvaWarn.Length + 4, and any earlier content is overwritten.
        /// </summary>
        private void AssignWarningToShow_E(ref string[] sWarn, string[] sEvaWarn)
        {
            int i = sEvaWarn.Length;
            Array.Resize(ref sWarn, i + 4);
            for (int j = 0; j < i; j++)
            {
                sWarn[j] = sEvaWarn[j];
            }
            sWarn[i] = "W0570";
            sWarn[i + 1] = "W0571";
            sWarn[i + 2] = "W0575";
            sWarn[i + 3] = "W0576";
        }
        
        /// <summary>
        /// Level 2 is the only fatal level.
        /// </summary>
        private bool CheckErrorAfterCalculation_E(int iErrLevel)
        {
            bool boFatalError = false;
            if (iErrLevel == 2)
            {
                boFatalError = true;
                return boFatalError;
            }
            return boFatalError;
        }

        /// <summary>
        /// Copies every global check value into flVal in the same order for either boEvap value.
        /// flVal must be at least as long as the global array, or an index exception is thrown.
        /// </summary>
        private void AssignFixedCheckValues_E(bool boEvap, float[] flVal, float[] flMyGlobChkValues)
        {
            int i = -1;
            if (boEvap)
            {
                for (i = 0; i < flMyGlobChkValues.Length; i+=1)
                {
                    flVal[i] = flMyGlobChkValues[i];
                }
                return;
            }

            for (i = 0; i < flMyGlobChkValues.Length; i+=1)
            {
                flVal[i] = flMyGlobChkValues[i];
            }
        }

        /// <summary>
        /// Slots 19 and 20 of the check vector default to -999. They become 0 only with RD enabled,
        /// an evaporator and a non-negative input flag: flFlagCorrSize 0 gives 0, while -1 keeps
        /// -999.
        /// </summary>
        private void AssignFCflags_E(bool boEvap, float flFlagCorrSize, float flFlagCorrLowT, float[] flChk, bool boMyGblRDEnabled)
        {
            flChk[19] = -999;
            flChk[20] = -999;

            if (!boMyGblRDEnabled)
                return;

            if (!boEvap)
                return;

            flChk[19] = Utilities.Iif<int>(flFlagCorrSize >= 0, 0, -999);
            flChk[20] = Utilities.Iif<int>(flFlagCorrLowT >= 0, 0, -999);
        }

        /// <summary>
        /// Reads DtSupe_SF and OutWApprMin from the series row and clamps them with the caller's
        /// current values. DtSupe_SF is never below the incoming value (0.7 if that is negative),
        /// and AppWoutMin is never above the incoming value (2.5 if negative). Example: incoming -1
        /// with a row value of 0.5 gives 0.7; incoming 2.0 with a row value of 3.0 gives 2.0.
        /// DBNull or a missing column throws to the caller.
        /// </summary>
        public void AssignSeriesChkVal_E(string sSeries, DataRow myDRchkv, ref float DtSupe_SF, ref float AppWoutMin)
        {
            float flDtSupeMin = cDllConsts.flUNDEF,
                flAppWoutMax = cDllConsts.flUNDEF;

            if (DtSupe_SF < 0)
                flDtSupeMin = 0.7F;
            else
                flDtSupeMin = DtSupe_SF;

            if (AppWoutMin < 0)
                flAppWoutMax = 2.5F;
            else
                flAppWoutMax = AppWoutMin;

            DtSupe_SF = Convert.ToSingle(myDRchkv["DtSupe_SF"]);
            AppWoutMin = Convert.ToSingle(myDRchkv["OutWApprMin"]);

            if (DtSupe_SF < flDtSupeMin)
                DtSupe_SF = flDtSupeMin;
            if (AppWoutMin > flAppWoutMax)
                AppWoutMin = flAppWoutMax;
        }

        /// <summary>
        /// Validates the temperature inputs before any balance. For an evaporator, it may first
        /// derive slot 18, then checks slots 20, 21, 18 and 19 against each other and against
        /// flChk[10] and flChk[11]. It returns false with 500000 and a message at the first
        /// failure. Otherwise only slot 19 is checked. Slot 15 below flChk[0], or a negative slot
        /// 23, only sets a message and does not fail.
        /// </summary>
        private bool CheckInputData_E(float[] flDataIn, float[] flChk, bool boEvap, ref string sError, ref long lngError)
        {
            bool functionReturnValue = true;
            bool boBelowLimit = false;
            float flLimit = cDllConsts.flUNDEF,
                flTDew = cDllConsts.flUNDEF,
                flTApp = cDllConsts.flUNDEF,
                flTMin = cDllConsts.flUNDEF,
                flTMax = cDllConsts.flUNDEF,
                flSubc = cDllConsts.flUNDEF,
                flDTsuph = cDllConsts.flUNDEF,
                flTCond = cDllConsts.flUNDEF,
                flWTi = cDllConsts.flUNDEF,
                flWTo = cDllConsts.flUNDEF;
            string mySource = "CheckInputData_E";

            try
            {
                Utilities.InitRoutine(ref sError, ref lngError);

                if (boEvap)
                {
                    flLimit = flChk[0];
                    if (flDataIn[15] < flLimit)
                        boBelowLimit = true;
                }
                if (boBelowLimit)
                    sError = cExceptions.FormatMessage("", "E0033", flLimit.ToString("0.00"), null, 22);

                if (flDataIn[23] < 0)
                    sError = cExceptions.FormatMessage("", "E0034", flLimit.ToString("0.00"), null, 22);

                if (boEvap)
                {
                    flTCond = flDataIn[20];
                    flSubc = flDataIn[21];
                    flTDew = flDataIn[18];
                    flDTsuph = flDataIn[19];
                    flWTi = flDataIn[12];
                    flWTo = flDataIn[13];
                    flTMin = flChk[10];
                    flTMax = flChk[11];

                    // An undefined slot 18 (below -275) is derived as the lower of slot12 - slot19
                    // / flChk[8] and slot13 - flChk[12], then written back. Example: slots 12, 13
                    // and 19 = 12, 7 and 5, with flChk[8] = 0.5 and flChk[12] = 2, give min(2, 5)
                    // = 2.
                    if (flTDew < -275)
                    {
                        float flTSuph = flWTi - flDTsuph / flChk[8];
                        flTApp = flWTo - flChk[12];
                        flTDew = Math.Min(flTSuph, flTApp);
                        flDataIn[18] = flTDew;
                    }
                    // Slot 20 must exceed the dew value, and slot 21 must be non-negative and
                    // below their difference. Example: slot 20 = 40 with dew 2 gives a limit of
                    // 38, so slot 21 = 38 fails with E0022.
                    if (flTCond <= flTDew)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0020", null, null, -999);
                        return false;
                    }
                    if (flSubc < 0)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0021", null, null, -999);
                        return false;
                    }
                    flLimit = flTCond - flTDew;
                    if (flSubc >= flLimit)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0022", flLimit.ToString("0.00"), null, 0);
                        return false;
                    }
                    // The dew value must lie within flChk[10] to flChk[11], both ends allowed.
                    if (flTDew < flTMin)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0018", flTDew.ToString("0.00"), flTMin.ToString("0.00"), 1);
                        return false;
                    }
                    if (flTDew > flTMax)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0019", flTDew.ToString("0.00"), flTMax.ToString("0.00"), 1);
                        return false;
                    }
                    if (flDTsuph < 0)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0023", null, null, -999);
                        return false;
                    }
                }
                else
                {
                    flTDew = flDataIn[18];
                    flDTsuph = flDataIn[19];
                    if (flDTsuph < 0)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0023", null, null, -999);
                        return false;
                    }
                }
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                // An exception reports its HResult as the error code and returns false.
                functionReturnValue = false;
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", mySource);
                lngError = ex.HResult;
                return functionReturnValue;
            }
        }

        /// <summary>
        /// Requires the mean of the outlet temperature and the dew value to be above -40. An
        /// undefined dew value (below -275) is taken as the outlet minus 0.5. Example: outlet -38
        /// and dew -43 give a mean of -40.5, which fails. On failure the message E0017 is set and
        /// the result is boRD, so RD mode continues with only the message.
        /// </summary>
        private bool CheckSeriesVSTMin(bool boRD, float flTDew, float flWTo, float TminRef, ref string sError, ref long lngError)
        {
            bool functionReturnValue = false;
            float flTMean = cDllConsts.flUNDEF,
                flTMeanMin = -40;

            if (flTDew < -275)
                flTDew = flWTo - 0.5F;

            flTMean = (flWTo + flTDew) / 2;
            if (flTMean > flTMeanMin)
            {
                functionReturnValue = true;
            }
            else
            {
                sError = cExceptions.FormatMessage("", "E0017", flTMean, flTMeanMin, 1);
                functionReturnValue = boRD;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// SQD names are built from parts by GetSQDModName. Other series replace each '_' in sMod
        /// with the circuit letter, so "AB_1" with two circuits gives "ABD1".
        /// </summary>
        private string ComposeName_E(string sSeries, string sNC, string sDecSep, string sDecSepForbid, string sMod = "", string sShell = "", string sTubeL = "", string sNRowsC = "", string sBaffle = "", string sDistModel = "", string sCFG = "", string sRefFlag = "")
        {
            string sLetter = "";
            string sName = "-";

            if (sSeries == "SQD")
            {
                sName = GetSQDModName(sSeries, sShell, sTubeL, sNC, sNRowsC, sBaffle, sDistModel, sCFG, sDecSep, sDecSepForbid, sRefFlag);
            }
            else
            {
                sLetter = GetCircNLetter(sNC);
                sName = sMod.Replace("_", sLetter);
            }
            return sName;
        }

        /// <summary>
        /// Maps circuit counts "1" to "4" to S, D, T and Q. Any other non-empty value gives D, and
        /// an empty or null value gives S.
        /// </summary>
        private string GetCircNLetter(string sCircNum)
        {
            string sLetter = "";

            if (!string.IsNullOrEmpty(sCircNum))
            {
                switch (sCircNum)
                {
                    case "1":
                        sLetter = "S";
                        break;
                    case "2":
                        sLetter = "D";
                        break;
                    case "3":
                        sLetter = "T";
                        break;
                    case "4":
                        sLetter = "Q";
                        break;
                    default:
                        sLetter = "D";
                        break;
                }
            }
            else
            {
                sLetter = "S";
            }
            return sLetter;
        }

        /// <summary>
        /// Concatenates series, shell code, tube-length code, circuits and rows, then the optional
        /// refrigerant flag, then '-' baffles '-' distribution. It appends '-' plus sCFG when sCFG
        /// contains "LT". Example: SQD, shell "0.45", "30", "2", "06", "07" and "0101" give
        /// "SQD4530206-07-0101". The 10-character first part is what boCheckModName and
        /// AssignModelGeoParam read back; a flag adds an eleventh character.
        /// </summary>
        private string GetSQDModName(string sSeries, string sShell, string sTubeL, string sNC, string sNRowsC, string sBaffle, string sDistModel, string sCFG, string sDecSep, string sDecSepForbid, string sRefFlag = "")
        {
            string sName;
            string sShellCode = "";

            sShellCode = GetShellCodeFromSize(sShell, sDecSep, sDecSepForbid);
            if (string.IsNullOrEmpty(sRefFlag))
                sName = sSeries + sShellCode + sTubeL + sNC + sNRowsC + "-" + sBaffle + "-" + sDistModel;
            else
                sName = sSeries + sShellCode + sTubeL + sNC + sNRowsC + sRefFlag + "-" + sBaffle + "-" + sDistModel;

            if (sCFG.IndexOf("LT") > -1)
                sName = sName + "-" + sCFG;

            return sName;
        }

        /// <summary>
        /// The shell size is multiplied by 100 and rounded to a whole number, so "0.45" gives "45".
        /// Convert.ToInt16 throws when the result exceeds 32767.
        /// </summary>
        private string GetShellCodeFromSize(string sShell, string strDecSep, string strDecSepForbid)
        {
            double dShell = cDllConsts.flUNDEF;
            Utilities.PassStringToDouble(sShell, strDecSep, strDecSepForbid, ref dShell);
            return Convert.ToString(Convert.ToInt16(Math.Round(dShell * 100, 0)));
        }

        /// <summary>
        /// Turns a model list entry into query parameters, with "%" as the wildcard. For "-- ALL
        /// --", each dimension comes from DataIn: "ALL" gives "%", anything else the value itself,
        /// and boFixModel turns true when all five are fixed. A shell size becomes code = size/10
        /// and ID = code + 1000, so "450" gives 45 and "1045". A named model is cut by position
        /// from its first dash-separated part, which needs at least 10 characters.
        /// </summary>
        private void AssignModelGeoParam(ref bool boFixModel, cDLL_Inputs DataIn, string sMod, out string sShID, out string sShCod, out string sTL, out string sTLCod,
            ref string sNCirc, ref string sNCircOn, out string sNRC, out string sBaf, out string sDistr, string sDecSep, string sDecSepForbid)
        {
            bool boBaf = false,
                boDist = false,
                boRows = false,
                boShell = false,
                boTL = false;
            float flShCod = 0,
                flShellIn = 0,
                flShID;
            string[] sParts = new string[3];

            if (string.Equals(sMod, "-- ALL --"))
            {
                if (DataIn.sShell.ToUpper() == "ALL")
                {
                    sShID = "%";
                    sShCod = "";
                }
                else
                {
                    Utilities.PassStringToFloat(DataIn.sShell, sDecSep, sDecSepForbid, ref flShellIn);
                    flShCod = flShellIn / 10;
                    flShID = flShCod + 1000;
                    sShID = Convert.ToString(flShID);
                    sShCod = Convert.ToString(flShCod);
                    boShell = true;
                }
                if (DataIn.sTLength.ToUpper() == "ALL")
                {
                    sTL = "%";
                }
                else
                {
                    sTL = DataIn.sTLength;
                    boTL = true;
                }
                sTLCod = "";
                if (DataIn.sNRowsC.ToUpper() == "ALL")
                {
                    sNRC = "%";
                }
                else
                {
                    sNRC = DataIn.sNRowsC;
                    boRows = true;
                }
                if (DataIn.sBaffles.ToUpper() == "ALL")
                {
                    sBaf = "%";
                }
                else
                {
                    sBaf = DataIn.sBaffles;
                    boBaf = true;
                }
                if (DataIn.sDist.ToUpper() == "ALL")
                {
                    sDistr = "%";
                }
                else
                {
                    sDistr = DataIn.sDist;
                    boDist = true;
                }
                if (boShell && boTL && boRows && boBaf && boDist)
                    boFixModel = true;
            }
            else
            {
                // Example "SQD4530206-07-0101": shell code "45" (ID "1045"), tube-length code
                // "30", circuits "2", rows "06", baffles "07", distribution "0101". The tube
                // length itself is left as "%" because EvapDXCalc selects the row by the code.
                sParts = sMod.Split("-".ToCharArray());
                sShCod = sParts[0].Substring(3, 2);
                Utilities.PassStringToFloat(sShCod, sDecSep, sDecSepForbid, ref flShCod);
                flShID = flShCod + 1000;
                sShID = Convert.ToString(flShID);
                sTLCod = sParts[0].Substring(5, 2);
                sTL = "%";
                // The circuit count from the name replaces both the total and the active count the
                // caller passed in.
                sNCirc = sParts[0].Substring(7, 1);
                sNCircOn = sNCirc;
                sNRC = sParts[0].Substring(8, 2);
                sBaf = sParts[1];
                sDistr = sParts[2];
                // An empty distribution part, as in "SQD4530206-07-", falls back to DataIn.sDist.
                if (string.IsNullOrEmpty(sDistr))
                {
                    if (DataIn.sDist.ToUpper() == "ALL")
                        sDistr = "%";
                    else
                        sDistr = DataIn.sDist;
                }
            }
        }

        /// <summary>
        /// Lets positive user pressure-drop limits replace the suggested ones in flChecks[23]
        /// (shell) and flChecks[24] (tube). sErrMsg gets a note when the input differs from a
        /// positive suggested maximum. With a positive range in input 60, the shell minimum in
        /// flChecks[25] is the limit minus the range, floored at 0: limit 50 with range 20 gives
        /// 30, while range 60 gives 0 plus a note. Each note replaces the previous one, so only the
        /// last survives.
        /// </summary>
        private void CompleteSeriesChkVal_E(cDLL_Inputs DataIn, ref float[] flChecks, ref string sErrMsg)
        {
            float flShDpIn = DataIn.flCalcIn[52],
                flTubeDpIn = DataIn.flCalcIn[53],
                flShDpMax = flChecks[23],
                flTubeDpMax = flChecks[24],
                flShDpRange = DataIn.flCalcIn[60];

            if (flShDpIn > 0)
            {
                if (flShDpIn > flShDpMax)
                {
                    if (flShDpMax > 0)
                        sErrMsg = "The shell side pressure drop limit input value " + Convert.ToString(flShDpIn) + " is higher than the suggested maximum value " + Convert.ToString(flShDpMax);
                }
                else if (flShDpIn < flShDpMax && flShDpMax > 0)
                {
                    sErrMsg = "The shell side pressure drop limit input value " + Convert.ToString(flShDpIn) + " is lower than the suggested maximum value " + Convert.ToString(flShDpMax);
                }
                flChecks[23] = flShDpIn;
                if (flShDpRange > 0)
                {
                    flChecks[25] = flShDpIn - flShDpRange;
                    if (flChecks[25] < 0)
                    {
                        sErrMsg = "The shell side pressure drop range input value " + Convert.ToString(flShDpRange) + " makes the minimum value lower than 0. Please, review that value or the maximum shell side pressure drop";
                        flChecks[25] = 0;
                    }
                }
                else
                {
                    flChecks[25] = 0;
                }
            }
            if (flTubeDpIn > 0)
            {
                if (flTubeDpIn > flTubeDpMax)
                {
                    if (flTubeDpMax > 0)
                        sErrMsg = "The shell side pressure drop limit input value " + Convert.ToString(flTubeDpIn) + " is higher than the suggested maximum value " + Convert.ToString(flTubeDpMax);
                }
                else if (flTubeDpIn < flTubeDpMax && flTubeDpMax > 0)
                {
                    sErrMsg = "The shell side pressure drop limit input value " + Convert.ToString(flTubeDpIn) + " is lower than the suggested maximum value " + Convert.ToString(flTubeDpMax);
                }
                flChecks[24] = flTubeDpIn;
            }
        }

        /// <summary>
        /// Checks the fluid inlet and outlet temperatures against the dew value and the superheat,
        /// returning false with 500000 and a message at the first failure. For an evaporator, the
        /// outlet must be below the inlet and at least -20. The outlet must also be at least
        /// flChk[12] above the dew value, and the inlet at most flChk[15] above it.
        /// </summary>
        private bool CheckBalanceInputData_E(float flWTi, float flWTo, float flTdew, float flDTsuph, float flTCbub, bool boCounterCurrent, bool boEvap, float[] flChk, ref string sError, ref long lngError)
        {
            bool functionReturnValue = true;
            float flDelta = cDllConsts.flUNDEF,
                flLimit = cDllConsts.flUNDEF,
                flWToMin = -20;
            string mySource = "CheckBalanceInputData_E";

            try
            {
                Utilities.InitRoutine(ref sError, ref lngError);

                if (boEvap)
                {
                    if (flWTo >= flWTi)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0024", null, null, -999);
                        return false;
                    }
                    if (flWTo < flWToMin)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0016", flWToMin.ToString("0"), 1, -999);
                        return false;
                    }
                    flDelta = flWTo - flTdew;
                    if (flDelta < 0)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0037", null, null, -999);
                        return false;
                    }
                    if (flDelta < flChk[12])
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0036", flDelta.ToString("0.00"), flChk[12].ToString("0.00"), 0);
                        return false;
                    }
                    flDelta = flWTi - flTdew;
                    if (flDelta > flChk[15])
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0026", flChk[15].ToString("0.00"), null, 0);
                        return false;
                    }
                    // Superheat limit: flChk[8] times the difference between the inlet
                    // (counter-current) or outlet (co-current) and the dew value, capped at
                    // flChk[16]. Example: inlet 12, dew 2 and flChk[8] = 0.5 give a limit of 5, so
                    // a superheat of 6 fails with E0025.
                    if (boCounterCurrent)
                        flLimit = flChk[8] * (flWTi - flTdew);
                    else
                        flLimit = flChk[8] * (flWTo - flTdew);

                    if (flLimit > flChk[16])
                        flLimit = flChk[16];

                    if (flDTsuph > flLimit)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0025", flLimit.ToString("0.00"), null, 0);
                        return false;
                    }
                }
                else
                {
                    // Otherwise the fluid must warm up, and the dew value (counter-current) or
                    // flTCbub (co-current) must exceed the outlet by at least flChk[12]. The dew
                    // value may exceed the inlet by at most flChk[14].
                    if (flWTo <= flWTi)
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0027", null, null, -999);
                        return false;
                    }
                    flLimit = flChk[12];
                    if (boCounterCurrent)
                    {
                        flDelta = flTdew - flWTo;
                        if (flDelta < flLimit)
                        {
                            lngError = 500000L;
                            sError = cExceptions.FormatMessage("", "E0028", flLimit.ToString("0.00"), null, 0);
                            return false;
                        }
                    }
                    else
                    {
                        flDelta = flTCbub - flWTo;
                        if (flDelta < flLimit)
                        {
                            lngError = 500000L;
                            sError = cExceptions.FormatMessage("", "E0029", flLimit.ToString("0.00"), null, 0);
                            return false;
                        }
                    }
                    flDelta = flTdew - flWTi;
                    if (flDelta > flChk[14])
                    {
                        lngError = 500000L;
                        sError = cExceptions.FormatMessage("", "E0030", flChk[14].ToString("0.00"), null, 0);
                        return false;
                    }
                }
                return functionReturnValue;
            }
            catch (Exception ex)
            {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", mySource);
                lngError = ex.HResult;
                return functionReturnValue;
            }
        }

        /// <summary>
        /// Each factor becomes 1 when it rounds to flUNDEF or to 0 at three decimals: 0.0004
        /// becomes 1, while 0.002 is kept.
        /// </summary>
        private void InitCorrFactors(ref float KCorrF, ref float DpCorrF)
        {
            if (Math.Round(KCorrF - cDllConsts.flUNDEF, 3) == 0 || Math.Round(KCorrF, 3) == 0)
                KCorrF = 1;
            if (Math.Round(DpCorrF - cDllConsts.flUNDEF, 3) == 0 || Math.Round(DpCorrF, 3) == 0)
                DpCorrF = 1;
        }

        /// <summary>
        /// Copies input slots 0 to 38 one to one, then remaps 40 to 105, 41 to 125, 44 and 45 to
        /// themselves, 55 to 170, 57 to 171, 62 to 173 and 63 to 174. Input slots 39, 42 and 43,
        /// among others, are not copied; EvapDXCalc reads some of them directly from
        /// DataIn.flCalcIn.
        /// </summary>
        private void CopyData_E(float[] flInput, ref float[] flTarget)
        {
            int iCount = 39;
            for (int i = 0; i < iCount; i++)
            {
                flTarget[i] = flInput[i];
            }
            flTarget[105] = flInput[40];
            flTarget[125] = flInput[41];
            flTarget[44] = flInput[44];
            flTarget[45] = flInput[45];
            flTarget[170] = flInput[55];
            flTarget[171] = flInput[57];
            flTarget[173] = flInput[62];
            flTarget[174] = flInput[63];
        }

        /// <summary>
        /// Needs at least one of rTCB and rTCD to be defined (not below -275), otherwise E0035. The
        /// engine then works with both by reference, and the mean and start temperatures it returns
        /// are discarded.
        /// </summary>
        public void CalculateTCond(ref float rTCB, ref float rTCD, ref long lngError, ref string sError)
        {
            float rTMean = cDllConsts.flUNDEF,
                rTStart = cDllConsts.flUNDEF;

            if (rTCB < -275 && rTCD < -275)
            {
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0035", null, null, -999);
                return;
            }
            EDXR.CalculateMeanRefTemperature(false, ref rTCD, ref rTMean, ref rTStart, ref lngError, ref sError, ref rTCB, cDllConsts.flUNDEF);
        }

        /// <summary>
        /// Wrapper that passes its arguments to CalculateMeanRefTemperature in that method's
        /// parameter order.
        /// </summary>
        public void CalculateRTMean(bool boTeStart, long lngRCode, ref float rTCB, float rTSubc, ref float rTD, ref float rTMean, ref float rTStart, ref long lngError, ref string sError)
        {
            EDXR.CalculateMeanRefTemperature(boTeStart, ref rTD, ref rTMean, ref rTStart, ref lngError, ref sError, ref rTCB, rTSubc);
        }

        /// <summary>
        /// Builds the tolerance object that pairs output slots with bands: slot 45 with the shell
        /// pressure drop, 64 with the tube pressure drop and 74 with the saturation value. For
        /// multi-model searches, a positive shell tolerance sets the minimum to the maximum minus
        /// the tolerance. A positive tube nominal gives nominal ± 50000, so 60000 gives 10000 to
        /// 110000. A positive temperature tolerance gives nominal ± tolerance. Single-model mode
        /// opens the shell band to 0 .. 1E+35 and leaves the tube and temperature bands at their
        /// open defaults.
        /// </summary>
        private void AssignResultFilterValues_E(ref CResTol Tol_Ev, ref float DpMaxShell, ref float DpTolShell, ref float DpMinShell, float DpTubeNom, float TSatTol, float TSatNom, bool boSingleModel = false)
        {
            float DpMinEvBank = cDllConsts.flUNDEF,
            DpMaxEvBank = 1E+35F,
            TmpMinEv = cDllConsts.flUNDEF,
            TmpMaxEv = 1E+35F;

            if (!boSingleModel)
            {
                if (DpTolShell > 0) DpMinShell = DpMaxShell - DpTolShell;
                if (DpTubeNom > 0)
                {
                    DpMinEvBank = DpTubeNom - 0.5F * 100000;
                    DpMaxEvBank = DpTubeNom + 0.5F * 100000;
                }
                if (TSatTol > 0)
                {
                    TmpMinEv = TSatNom - TSatTol;
                    TmpMaxEv = TSatNom + TSatTol;
                }
            }
            else
            {
                DpMaxShell = 1E+35F;
                DpTolShell = DpMaxShell;
                DpMinShell = DpMaxShell - DpTolShell;
            }

            Tol_Ev = new CResTol()
            {
                iShDp = 45,
                ShDpMin = DpMinShell,
                ShDpMax = DpMaxShell,
                iTDp = 64,
                TDpMin = DpMinEvBank,
                TDpMax = DpMaxEvBank,
                iTSat = 74,
                TSatMin = TmpMinEv,
                TSatMax = TmpMaxEv
            };
        }

        /// <summary>
        /// Keeps the caller's defaults when the inputs are equal at four decimals or in reverse
        /// order: -10 and 20 replace them, while 20 and -10 do not.
        /// </summary>
        private void SetMarginLimits(ref float Min, ref float Max, float MinIn, float MaxIn)
        {
            if (Math.Round(MaxIn - MinIn, 4) == 0)
                return;
            if (MinIn < MaxIn)
            {
                Min = MinIn;
                Max = MaxIn;
            }
        }

        /// <summary>
        /// For SQD ratings only, sets eight flags from the warning codes in the rating message.
        /// Each flag is false when its code appears and true otherwise, so every call overwrites
        /// all eight; tVMin is cleared by either of two codes. TeMAX, TeMIN, DpRefMAX and DpRefMIN
        /// are not touched here.
        /// </summary>
        private void CheckErrorNextCalculation_E(bool boSQD, ref CNextCalc boCalcNext, ref string sErrMsg)
        {
            bool boDistr = true, boShMax = true, boShMin = true, boTVMax = true, boTVMin = true, boNozzSh = true, boConSh = true, boShVFR = true;
            string sDistr = "W5900",
                sShMax = "W5901",
                sShMin = "W5902",
                sShVFR = "W5550",
                sTVMax = "W5535",
                sTVMin = "W5534",
                sTVMinBis = "W5574",
                sConSh = "W5713",
                sNozzSh = "W5803";

            if (!boSQD) return;

            if (sErrMsg.Contains(sDistr))
                boDistr = false;

            if (sErrMsg.Contains(sShMax))
                boShMax = false;

            if (sErrMsg.Contains(sShMin))
                boShMin = false;

            if (sErrMsg.Contains(sShVFR))
                boShVFR = false;

            if (sErrMsg.Contains(sTVMax))
                boTVMax = false;

            if (sErrMsg.Contains(sTVMin))
                boTVMin = false;

            if (sErrMsg.Contains(sTVMinBis))
                boTVMin = false;

            if (sErrMsg.Contains(sConSh))
                boConSh = false;

            if (sErrMsg.Contains(sNozzSh))
                boNozzSh = false;

            boCalcNext.Distr = boDistr;
            boCalcNext.ShellDpMax = boShMax;
            boCalcNext.ShellDpMin = boShMin;
            boCalcNext.tVMax = boTVMax;
            boCalcNext.tVMin = boTVMin;
            boCalcNext.NozzleShell = boNozzSh;
            boCalcNext.ConTubOut = boConSh;
            boCalcNext.shVFRMax = boShVFR;
        }

        /// <summary>
        /// For SQD only, clears TeMIN when output slot 74 is below the band, or TeMAX when it is
        /// above. Differences are rounded to four decimals, so a value 0.00004 below the minimum
        /// still counts as inside. Flags are never set true here.
        /// </summary>
        private void CheckTeDEW_NextCalculation_E(bool boSQD, ref CNextCalc boCalcNext, double TeDEWcalc, CResTol CRTolTemp)
        {
            double Tmin = CRTolTemp.TSatMin, Tmax = CRTolTemp.TSatMax;

            if (!boSQD) return;

            if (Math.Round(TeDEWcalc - Tmin, 4) < 0)
            {
                boCalcNext.TeMIN = false;
                return;
            }
            if (Math.Round(TeDEWcalc - Tmax, 4) > 0)
            {
                boCalcNext.TeMAX = false;
                return;
            }
        }

        /// <summary>
        /// Same test on output slot 64 against the tube pressure-drop band, clearing DpRefMIN or
        /// DpRefMAX.
        /// </summary>
        private void CheckDpRef_NextCalculation_E(bool boSQD, ref CNextCalc boCalcNext, double DpRefCalc, CResTol CRTolDpRef)
        {
            double Tmin = CRTolDpRef.TDpMin,
            Tmax = CRTolDpRef.TDpMax;

            if (!boSQD) return;

            if (Math.Round(DpRefCalc - Tmin, 4) < 0)
            {
                boCalcNext.DpRefMIN = false;
                return;
            }
            if (Math.Round(DpRefCalc - Tmax, 4) > 0)
            {
                boCalcNext.DpRefMAX = false;
                return;
            }
        }

        /// <summary>
        /// For SQD only, clears tVMax when output slot 58 exceeds the allowed maximum. The next
        /// CheckErrorNextCalculation_E call sets the flag again from the message codes.
        /// </summary>
        private void CheckVTube_NextCalculation_E(bool boSQD, ref CNextCalc boCalcNext, double VTubeCalc, double VTubeMax)
        {
            if (!boSQD) return;

            if (VTubeCalc > VTubeMax)
            {
                boCalcNext.tVMax = false;
                return;
            }
        }

        /// <summary>
        /// The allowed maximum is 10 percent above the given value, with 20 used when the value is
        /// negative: 3 gives 3.3, and -1 gives 22.
        /// </summary>
        private void GetVTubeMax_NextCalculation_E(ref double VtMaxNext, double VTubeMax)
        {
            if (VTubeMax < 0) VTubeMax = 20;
            VtMaxNext = 1.1 * VTubeMax;
        }

        /// <summary>
        /// Sets all twelve flags to true before the loops of each model.
        /// </summary>
        private void BoolCalcNextReset(ref CNextCalc boCN)
        {
            boCN.Distr = true;
            boCN.NozzleShell = true;
            boCN.tVMax = true;
            boCN.tVMin = true;
            boCN.ConTubOut = true;
            boCN.DpRefMAX = true;
            boCN.DpRefMIN = true;
            boCN.TeMAX = true;
            boCN.TeMIN = true;
            boCN.ShellDpMax = true;
            boCN.ShellDpMin = true;
            boCN.shVFRMax = true;
        }

        /// <summary>
        /// Both strings must parse as numbers; Convert.ToSingle throws on empty or non-numeric
        /// text.
        /// </summary>
        private float GetActiveCircuitsNumber(string strCircActive, string strCircTotal)
        {
            float flCircNum = Convert.ToSingle(strCircTotal),
                flCircActive = Convert.ToSingle(strCircActive);

            if (flCircActive > flCircNum)
                flCircActive = flCircNum;

            return flCircActive;
        }

        /// <summary>
        /// True only for multi-model searches with a positive flag.
        /// </summary>
        private bool GetFastDelProdBool(bool boSingleModel, float flFDPflag)
        {
            bool boFastDelProd = false;
            if (!boSingleModel)
            {
                if (flFDPflag > 0)
                    boFastDelProd = true;
            }
            else
                boFastDelProd = false;

            return boFastDelProd;
        }

        /// <summary>
        /// Check if name for single rating is ok
        /// </summary>
        /// <returns>False when the name is invalid</returns>
        private bool boCheckModName(string sMod, ref long lngEr, ref string sEr)
        {
            bool functionReturnValue = true;
            string[] modParts = sMod.Split("-".ToCharArray());

            // The name needs at least three '-' parts: a 10-character first part, a 2-character
            // second part holding an odd number (read as the baffle count by AssignModelGeoParam),
            // and a 4-character third part. Extra parts are not checked. "SQD4530206-07-0101"
            // passes; a second part "08" fails with E0764.
            if (modParts.Length < 3)
            {
                functionReturnValue = false;
                sEr = cExceptions.FormatMessage("", "E0760", null, null, -999); //"Invalid model code.";
                lngEr = 500000L;
            }
            else
            {
                if (modParts[0].Length != 10)
                {
                    functionReturnValue = false;
                    sEr = cExceptions.FormatMessage("", "E0761", null, null, -999); //"Wrong series model number.";
                    lngEr = 500000L;
                    return functionReturnValue;
                }
                if (modParts[1].Length != 2)
                {
                    functionReturnValue = false;
                    sEr = cExceptions.FormatMessage("", "E0762", null, null, -999); //"Wrong tubes number.";
                    lngEr = 500000L;
                    return functionReturnValue;
                }

                // Convert.ToInt32 throws for non-digit text such as "AB", and the exception
                // reaches EvapDXCalc's handler.
                if ((Convert.ToInt32(modParts[1]) % 2) == 0)
                {
                    functionReturnValue = false;
                    sEr = cExceptions.FormatMessage("", "E0764", null, null, -999); //"Odd number required for tubes number.";
                    lngEr = 500000L;
                    return functionReturnValue;
                }

                if (modParts[2].Length != 4)
                {
                    functionReturnValue = false;
                    sEr = cExceptions.FormatMessage("", "E0763", null, null, -999); //"Wrong distribution code.";
                    lngEr = 500000L;
                    return functionReturnValue;
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// The listed refrigerant codes get flag "P" for the SQD model name; every other code gets
        /// an empty flag.
        /// </summary>
        private void AssignRefFlag(ref string flag, long RefCode)
        {
            switch (RefCode)
            {
                case 52:
                case 53:
                case 58:
                case 63:
                case 5075:
                    flag = "P";
                    break;
                default:
                    flag = "";
                    break;
            }
        }

        /// <summary>
        /// Returns true, with E0015, when the name is null or empty. A name of spaces passes here
        /// and is checked later.
        /// </summary>
        private bool boCheckEmptyName(string sMod, ref long lngEr, ref string sEr)
        {
            bool functionReturnValue = false;
            if (string.IsNullOrEmpty(sMod))
            {
                functionReturnValue = true;
                lngEr = 500000L;
                sEr = cExceptions.FormatMessage("", "E0015", null, null, -999); //"Missing model name input";
            }

            return functionReturnValue;
        }
    }
}
