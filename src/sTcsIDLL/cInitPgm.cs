using CLMeasUnitSystem;
using clDeclare;
using clEvapDX;
using CLDBDLL;
using clPhysProp;
using clUtilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace sTcsIDLL
{
    /// <summary>
    /// Startup loader for the shared cMyGlobals: executable path, decimal separators, fluid tables,
    /// check values, warning codes and unit tables. Failures are reported through the
    /// sError/lngError ref pair, and callers test lngError after each step.
    /// </summary>
    class cInitPgm
    {

        public void ExePath(ref cMyGlobals MyGlobal, ref string sError, ref long lngError)
        {
            string sSource = "";

            try
            {
                sSource = "ExePath";

                MyGlobal.sExePath = AppDomain.CurrentDomain.BaseDirectory;
                // Every data path below is built by plain concatenation, such as sExePath +
                // "data\\...", so the base directory must end in a backslash. A base like
                // "...\bin" becomes "...\bin\".
                if (MyGlobal.sExePath.EndsWith("\\") == false)
                {
                    if (MyGlobal.sExePath.EndsWith("\\"))
                    {
                        MyGlobal.sExePath += "\\";
                    }
                    MyGlobal.sExePath += "\\";
                }

            }

            catch (Exception ex)
            {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", sSource);
                lngError = ex.HResult;
            }
        }

        /// <summary>
        /// Order matters. CheckPro runs first and can stop startup. GetDecSep must come before
        /// every step that parses numbers with sDecSep/sDecSepForbid. GetAvailableUnitSystems must
        /// come before SetStringsForUnits, which opens one file per UnitSystem entry. sExePath must
        /// already be set by ExePath.
        /// </summary>
        public void InitPgm(ref cMyGlobals MyGlobal, ref List<List<CUnitConversion>> psUNITS, string sVers, ref string sError, ref long lngError)
        {
            string sSource = "";

            try
            {
                sSource = "InitPgm";

                Utilities.InitRoutine(ref sError, ref lngError);

                GetVersionType(ref MyGlobal, sVers, ref sError, ref lngError);
                cGenUtil.WriteToErrLog(sSource, "done GetVersionType");

                // On failure CheckPro has already filled sError and lngError; returning here
                // leaves the rest of MyGlobal unloaded.
                if (!CheckPro(MyGlobal, ref sError, ref lngError))
                {
                    return;
                }
                cGenUtil.WriteToErrLog(sSource, "done CheckPro");

                // Unit system 0 is the base. Output values are always converted from index 0 into
                // the user's system.
                MyGlobal.iUNIT = 0;

                GetDecSep(ref MyGlobal);

                SetApplicationCode(ref MyGlobal);
                cGenUtil.WriteToErrLog(sSource, "done SetApplicationCode");

                GetFluids(ref MyGlobal, ref sError, ref lngError);

                // ReadFluids sets lngError for either file, so a failure on the brine or the
                // refrigerant table stops startup here.
                if (lngError != 0)
                {
                    return;
                }

                GetCheckValues(ref MyGlobal, ref sError, ref lngError);
                if (lngError != 0)
                {
                    return;
                }
                cGenUtil.WriteToErrLog(sSource, "done GetCheckValues");

                cGenUtil.WriteToErrLog(sSource, "done SetCalculationParameters");

                SetWarnings(ref MyGlobal);
                cGenUtil.WriteToErrLog(sSource, "done SetWarnings");

                GetAvailableUnitSystems(ref MyGlobal, ref sError, ref lngError);
                if (lngError != 0)
                {
                    return;
                }

                SetStringsForUnits(ref MyGlobal, ref psUNITS, ref sError, ref lngError);
                if (lngError != 0)
                {
                    return;
                }
            }

            catch (Exception ex)
            {
                cExceptions.ManageError(sSource, ex, ref lngError, ref sError);
            }
        }

        /// <summary>
        /// Takes the separator from the current culture and marks the other of "." and "," as
        /// forbidden. A culture using "," gives sDecSep "," and sDecSepForbid ".". Any separator
        /// other than "." makes "." the forbidden one.
        /// </summary>
        public void GetDecSep(ref cMyGlobals MyGlobal)
        {
            MyGlobal.sDecSep = " ";
            MyGlobal.sDecSepForbid = " ";

            MyGlobal.sDecSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            MyGlobal.iDecSepAscii = Utilities.Asc(MyGlobal.sDecSep);

            if (MyGlobal.sDecSep == ".")
            {
                MyGlobal.sDecSepForbid = ",";
            }
            else
            {
                MyGlobal.sDecSepForbid = ".";
            }
        }

        /// <summary>
        /// Fills E_BRINE from b_eva.dat and E_REF from r_eva.dat under the data folder. A missing
        /// file is not an error; that array is simply left as it was.
        /// </summary>
        public void GetFluids(ref cMyGlobals MyGlobal, ref string sError, ref long lngError)
        {
            string sFile = "";
            string sSource = "";

            try
            {
                sSource = "GetFluids";

                sFile = MyGlobal.sExePath + @"data\b_eva.dat";
                ReadFluids(sFile, ref MyGlobal.E_BRINE, ref MyGlobal.sDecSepForbid, ref MyGlobal.sDecSep, ref sError, ref lngError);

                sFile = MyGlobal.sExePath + @"data\r_eva.dat";
                ReadFluids(sFile, ref MyGlobal.E_REF, ref MyGlobal.sDecSepForbid, ref MyGlobal.sDecSep, ref sError, ref lngError);
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(sSource, ex, ref lngError, ref sError);
            }
        }

        /// <summary>
        /// Each decrypted line must read name,code,conc,min,max. A line with fewer than five fields
        /// throws, and the catch below turns that into lngError. When the file is missing, the
        /// method returns with no error and tFluid unchanged.
        /// </summary>
        public void ReadFluids(string sFile, ref cFluids[] tFluid, ref string strDecSepForbid, ref string strDecSep, ref string sError, ref long lngError)
        {
            bool boFound;

            float flTmp1 = 0;
            float flTmp2 = 0;
            float flTmp3 = 0;

            int i;
            int ii = 0;

            short shtTmp = 0;

            string[] sArray = new string[] { "" };

            string sSource = "ReadFluids";
            string[] sWords = new string[] { "" };

            try
            {
                boFound = System.IO.File.Exists(sFile);

                if (boFound)
                {
                    cDataCrpt.ReadCrptDataFile(sFile, ref sArray, ref sError, ref lngError);
                    if (lngError != 0)
                    {
                        return;
                    }

                    // ii starts at -1 so the first line lands in slot 0. After the loop tFluid
                    // holds exactly one entry per line, whatever its previous length was.
                    ii = -1;
                    for (i = sArray.GetLowerBound(0); i <= sArray.GetUpperBound(0); i++)
                    {
                        sWords = sArray[i].Split(new string[] { "," }, StringSplitOptions.None);
                        // Field 0 stays text. Fields 1, 3 and 4 are parsed as floats and field 2
                        // as a short, all with the session's decimal separators.
                        Utilities.PassStringToFloat(sWords[1], strDecSep, strDecSepForbid, ref flTmp1);
                        Utilities.PassStringToShort(sWords[2], strDecSep, strDecSepForbid, ref shtTmp);
                        Utilities.PassStringToFloat(sWords[3], strDecSep, strDecSepForbid, ref flTmp2);
                        Utilities.PassStringToFloat(sWords[4], strDecSep, strDecSepForbid, ref flTmp3);
                        ii = ii + 1;
                        Array.Resize(ref tFluid, ii + 1);
                        tFluid[ii] = new cFluids
                        {
                            sName = sWords[0],
                            flCode = flTmp1,
                            iConc = shtTmp,
                            flMin = flTmp2,
                            flMax = flTmp3
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                lngError = ex.HResult;

                cGenUtil.WriteToErrLog(sSource, lngError.ToString() + ": " + sError);
            }
        }

        /// <summary>
        /// Builds psUNITS as a list of unit tables. Index 0 comes from dll.dat, then one table per
        /// UnitSystem entry from "&lt;sName&gt;.dat", in the same order. With systems A and B:
        /// [0]=dll.dat, [1]=A.dat, [2]=B.dat. Within a table, the line position is the unit row
        /// index used as psUNITS[x][row].
        /// </summary>
        private void SetStringsForUnits(ref cMyGlobals MyGlobal, ref List<List<CUnitConversion>> psUNITS, ref string sError, ref long lngError)
        {
            int i;
            int iNSys = UnitSystem.Count;
            short iFlag = -1;

            List<string> sLines = new List<string>();
            List<string> sDummy;
            List<CUnitConversion> unitConversions;
            string[] sWords = new string[4];

            string sPath = "";
            string sSeparator = ",";
            string sSource = "SetStringsForUnits";

            try
            {
                Utilities.InitRoutine(ref sError, ref lngError);

                sLines.Add("dll.dat");
                for (i = 0; i < iNSys; i++)
                {
                    sLines.Add(UnitSystem[i].sName + ".dat");
                }

                for (i = 0; i < iNSys + 1; i++)
                {
                    sPath = MyGlobal.sExePath + @"data\";
                    sPath = sPath + sLines[i];
                    sDummy = new List<string>();
                    using (var sr = new StreamReader(sPath, System.Text.Encoding.UTF7))
                    {
                        // The do/while reads at least once, so an empty file yields one null line.
                        // Splitting that line throws into the catch below.
                        do
                        {
                            sDummy.Add(sr.ReadLine());
                        }
                        while (!sr.EndOfStream);
                        sr.Close();
                    }

                    unitConversions = new List<CUnitConversion>();
                    foreach (string s in sDummy)
                    {
                        // Each line must have four comma-separated fields: flag, label, factor,
                        // format.
                        sWords = s.Split(sSeparator.ToCharArray());
                        CUnitConversion unitConversion = new CUnitConversion();
                        Utilities.PassStringToShort(sWords[0], MyGlobal.sDecSep, MyGlobal.sDecSepForbid, ref iFlag);
                        unitConversion.sLabel = sWords[1];
                        Utilities.PassStringToFloat(sWords[2], MyGlobal.sDecSep, MyGlobal.sDecSepForbid, ref unitConversion.flFactor);
                        unitConversion.sFormat = sWords[3];
                        unitConversions.Add(unitConversion);
                    }
                    psUNITS.Add(unitConversions);
                }
            }
            catch (Exception ex)
            {
                lngError = ex.HResult;
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", "");
                cGenUtil.WriteToErrLog(sSource, lngError.ToString() + ": " + sError);
            }
        }

        /// <summary>
        /// Fixed warning-code lists. W0017 appears in both the cooling and evaporator lists.
        /// </summary>
        private void SetWarnings(ref cMyGlobals MyGlobal)
        {
            Array.Resize(ref MyGlobal.sCoWarn, 16);
            MyGlobal.sCoWarn[0] = "W0010";
            MyGlobal.sCoWarn[1] = "W0031";
            MyGlobal.sCoWarn[2] = "W0032";
            MyGlobal.sCoWarn[3] = "W0033";
            MyGlobal.sCoWarn[4] = "W0034";
            MyGlobal.sCoWarn[5] = "W0035";
            MyGlobal.sCoWarn[6] = "W0036";
            MyGlobal.sCoWarn[7] = "W0037";
            MyGlobal.sCoWarn[8] = "W0038";
            MyGlobal.sCoWarn[9] = "W0017";
            MyGlobal.sCoWarn[10] = "W0590";
            MyGlobal.sCoWarn[11] = "W0595";
            MyGlobal.sCoWarn[12] = "W0596";
            MyGlobal.sCoWarn[13] = "W0600";
            MyGlobal.sCoWarn[14] = "W0601";
            MyGlobal.sCoWarn[15] = "W0602";

            Array.Resize(ref MyGlobal.sEvaWarn, 22);
            MyGlobal.sEvaWarn[0] = "W0508";
            MyGlobal.sEvaWarn[1] = "W0510";
            MyGlobal.sEvaWarn[2] = "W0535";
            MyGlobal.sEvaWarn[3] = "W0536";
            MyGlobal.sEvaWarn[4] = "W0537";
            MyGlobal.sEvaWarn[5] = "W0538";
            MyGlobal.sEvaWarn[6] = "W0539";
            MyGlobal.sEvaWarn[7] = "W0542";
            MyGlobal.sEvaWarn[8] = "W0543";
            MyGlobal.sEvaWarn[9] = "W0544";
            MyGlobal.sEvaWarn[10] = "W0545";
            MyGlobal.sEvaWarn[11] = "W0546";
            MyGlobal.sEvaWarn[12] = "W0555";
            MyGlobal.sEvaWarn[13] = "W0556";
            MyGlobal.sEvaWarn[14] = "W0017";
            MyGlobal.sEvaWarn[15] = "W0572";
            MyGlobal.sEvaWarn[16] = "W0573";
            MyGlobal.sEvaWarn[17] = "W0577";
            MyGlobal.sEvaWarn[18] = "W0578";
            MyGlobal.sEvaWarn[19] = "W0802";
            MyGlobal.sEvaWarn[20] = "W0825";
            MyGlobal.sEvaWarn[21] = "W0900";
            // sFlEvWarn only gets its size here. Any new slots stay null.
            Array.Resize(ref MyGlobal.sFlEvWarn, 6);
        }

        /// <summary>
        /// There is no try block here, so a line with fewer than two fields throws out to InitPgm's
        /// catch. flEvapCheck[i] holds the second field of line i.
        /// </summary>
        private void GetCheckValues(ref cMyGlobals MyGlobal, ref string sError, ref long lngError)
        {
            float flDum = 0f;
            int i = 0;

            string[] sDummy = new string[] { };
            string[] sLines = new string[] { };

            string sSource = "GetCheckValues";

            Utilities.InitRoutine(ref sError, ref lngError);

            cDataCrpt.ReadCrptDataFile(MyGlobal.sExePath + "data\\" + "echk_SQD.dat", ref sDummy, ref sError, ref lngError);
            if (lngError != 0)
            {
                cGenUtil.WriteToErrLog(sSource, "Error in ReadCrptDataFile (check data for SQD evaporators");
                return;
            }

            for (i = sDummy.GetLowerBound(0); i <= sDummy.GetUpperBound(0); i++)
            {
                Array.Resize(ref MyGlobal.flEvapCheck, i + 1);
                sLines = sDummy[i].Split(new string[] { "," }, StringSplitOptions.None);
                Utilities.PassStringToFloat(sLines[1], MyGlobal.sDecSep, MyGlobal.sDecSepForbid, ref flDum);
                MyGlobal.flEvapCheck[i] = flDum;
            }
        }

        private void SetApplicationCode(ref cMyGlobals MyGlobal)
        {
            MyGlobal.MyApp.iEvaporator = 2;
        }

        /// <summary>
        /// Startup gate. It reads a short index from one binary file and a float from another, then
        /// compares the float with sKey. A missing first file gives E9997, a mismatch gives E9999,
        /// and any exception returns false through the catch.
        /// </summary>
        private bool CheckPro(cMyGlobals MyGlobal, ref string sError, ref long lngError)
        {
            bool boCheckPro = true;
            int ichk = -1;

            DateTime dtToday = System.DateTime.Now;
            DateTime[] dtvalue;
            DateTime dtLimit;

            float flCheck = -1e+35f;

            try
            {
                string sFile;
                string sKey;
                string sPrevKey;

                dtvalue = new DateTime[] { new DateTime(2999, 12, 31) };

                sFile = MyGlobal.sExePath + "data\\" + Utilities.Chr(115) + Utilities.Chr(116) + Utilities.Chr(99) + Utilities.Chr(111) + Utilities.Chr(109) + Utilities.Chr(112) + Utilities.Chr(46) + Utilities.Chr(100) + Utilities.Chr(97) + Utilities.Chr(116);
                if (System.IO.File.Exists(sFile))
                {
                    BinaryReader bw = new BinaryReader(File.OpenRead(sFile));
                    ichk = bw.ReadInt16();
                    bw.Close();
                }
                else
                {
                    lngError = 1000000;
                    //*0: Missing file or not authorized to use, check data
                    sError = cExceptions.FormatMessage("", "E9997", null, null, -999);
                    boCheckPro = false;
                    return boCheckPro;
                }

                // dtvalue has a single entry, so an index other than 0 throws and the catch
                // returns false.
                dtLimit = dtvalue[ichk];

                if (MyGlobal.boDevPC == true)
                {
                    sFile = "D:\\0_MyFolder\\x_GIT\\smartnext\\sTcsGUI\\bin\\Debug\\Aserep\\AserepFluids\\" + Utilities.Chr(82) + Utilities.Chr(50) + Utilities.Chr(50) + Utilities.Chr(65) + Utilities.Chr(46) + Utilities.Chr(114) + Utilities.Chr(101) + Utilities.Chr(102);
                }
                else
                {
                    sFile = MyGlobal.sExePath + "App_Data\\Aserep\\" + Utilities.Chr(82) + Utilities.Chr(50) + Utilities.Chr(50) + Utilities.Chr(65) + Utilities.Chr(46) + Utilities.Chr(114) + Utilities.Chr(101) + Utilities.Chr(102);
                }

                sKey = Utilities.Chr(49) + Utilities.Chr(53) + Utilities.Chr(57) + Utilities.Chr(55) + Utilities.Chr(53) + Utilities.Chr(51);
                sPrevKey = Utilities.Chr(45) + Utilities.Chr(49) + Utilities.Chr(56) + Utilities.Chr(54) + Utilities.Chr(52) + Utilities.Chr(51);

                // After dtLimit, a file that still holds sKey is rewritten with sPrevKey, so the
                // comparison below fails from then on.
                if (dtToday > dtLimit)
                {
                    FileStream fileStreamIn = new FileStream(sFile, FileMode.Open, FileAccess.Read);
                    BinaryReader bw = new BinaryReader(fileStreamIn);
                    flCheck = bw.ReadSingle();
                    bw.Close();

                    if (flCheck == Convert.ToSingle(sKey))
                    {
                        flCheck = Convert.ToSingle(sPrevKey);
                        // OpenOrCreate does not truncate, so only the first four bytes, the float,
                        // are replaced.
                        FileStream fileStreamOut = new FileStream(sFile, FileMode.OpenOrCreate, FileAccess.Write);
                        BinaryWriter bOut = new BinaryWriter(fileStreamOut);
                        bOut.Write(flCheck);
                        bOut.Close();
                    }

                    FileStream fileStreamIn2 = new FileStream(sFile, FileMode.Open, FileAccess.Read);
                    BinaryReader bw2 = new BinaryReader(fileStreamIn2);
                    flCheck = bw2.ReadSingle();
                    bw2.Close();

                    if (flCheck != Convert.ToSingle(sKey))
                    {
                        lngError = 1000000;
                        //*3: Permit expired, please obtain new one
                        sError = cExceptions.FormatMessage("", "E9999", null, null, -999);
                        boCheckPro = false;
                    }
                }
                else
                {
                    FileStream fileStreamIn3 = new FileStream(sFile, FileMode.Open, FileAccess.Read);
                    BinaryReader bw3 = new BinaryReader(fileStreamIn3);
                    flCheck = bw3.ReadSingle();
                    bw3.Close();

                    if (flCheck != Convert.ToSingle(sKey))
                    {
                        lngError = 1000000;
                        //*3: Permit expired, please obtain new one
                        sError = cExceptions.FormatMessage("", "E9999", null, null, -999);
                        boCheckPro = false;
                    }
                }

                return boCheckPro;
            }

            catch (Exception ex)
            {
                lngError = ex.HResult;
                // HResult 9 gets the fixed E9998 text. Any other code is shown with the exception
                // message.
                if (lngError == 9)
                {
                    sError = "Not authorized to run (err = 9)! [E9998]";
                }
                else
                {
                    sError = "Error " + lngError.ToString() + Environment.NewLine + ex.Message;
                }
                boCheckPro = false;
                return boCheckPro;
            }
        }

        /// <summary>
        /// The comparison is case-insensitive through ToUpper. Only "R&amp;D" enables R&amp;D mode;
        /// "CUSTOMER" and anything else disable it. A null sRDVers throws into the catch, and
        /// boRDEnabled keeps its previous value.
        /// </summary>
        public void GetVersionType(ref cMyGlobals MyGlobal, string sRDVers, ref string sError, ref long lngError)
        {
            string sSource = "GetVersionType";

            try
            {
                Utilities.InitRoutine(ref sError, ref lngError);

                sRDVers = sRDVers.ToUpper();
                switch (sRDVers)
                {
                    case "CUSTOMER":
                        //*must be disabled
                        MyGlobal.boRDEnabled = false;
                        break;

                    case "R&D":
                        MyGlobal.boRDEnabled = true;
                        break;

                    default:
                        //*must be disabled
                        MyGlobal.boRDEnabled = false;
                        break;
                }
            }

            catch (Exception ex)
            {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", "");
                lngError = ex.HResult;
                cGenUtil.WriteToErrLog(sSource, lngError.ToString() + ": " + sError);
            }
        }

        /// <summary>
        /// GetAvailableUnitSystems only appends to this list and SetStringsForUnits reads it, so
        /// each cInitPgm starts empty and should be loaded once.
        /// </summary>
        public List<CUnitSystems> UnitSystem = new List<CUnitSystems>();

        /// <summary>
        /// Each UnitSystems.dat line is "flag,name". A missing file, a non-numeric flag or a line
        /// without a comma ends in the catch with lngError set, which stops InitPgm.
        /// </summary>
        public void GetAvailableUnitSystems(ref cMyGlobals MyGlobal, ref string sError, ref long lngError)
        {
            CUnitSystems unitSystems;
            List<string> sLines = new List<string>();
            string sFile = MyGlobal.sExePath + "data\\UnitSystems.dat";
            string sSeparator = ",";
            string[] sWords = new string[0];
            string sSource = "GetAvailableUnitSystems";

            try
            {
                using (var sr = new StreamReader(sFile))
                {
                    do
                    {
                        sLines.Add(sr.ReadLine());
                    }
                    while (!sr.EndOfStream);
                    sr.Close();
                }

                foreach (string sLine in sLines)
                {
                    sWords = sLine.Split(sSeparator.ToCharArray());
                    unitSystems = new CUnitSystems();
                    unitSystems.iFlag = Convert.ToInt16(sWords[0]);
                    unitSystems.sName = sWords[1];
                    UnitSystem.Add(unitSystems);
                }
            }

            catch (Exception ex)
            {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", "");
                lngError = ex.HResult;
                CMsgFixed.MsgFixed(Convert.ToString(CDeclEnum.eMsgType.iInfo), "Error " + lngError.ToString() + Environment.NewLine + sError, "Warning!", "", sSource);
            }
        }
    }
}
