/*
 * Ranks, filters and trims arrays of cDLL_Outputs results, and also holds an evaporator setup
 * routine and a numeric check. SortResult puts the entries whose boResult is set first, ordered by
 * flROUT column iQ, with the rest after them. FilterResultList narrows a list through up to three
 * FilterResult passes, each keeping entries whose chosen flROUT column lies in a CResTol range,
 * and stops once six or fewer remain. GetResultsToShow cuts a list to at most six entries around
 * the one GetBestModel picks as nearest the target. FilterResult and GetResultsToShow both use
 * GetSDTModel to keep an entry whose sDelTime contains an X when the input had one.
 */
using System;
using clDeclare;
using clEvapDX;
using clUtilities;

namespace sTcsIDLL
{
    class cDLLUtil
    {
        /// <summary>
        /// Takes the drive from the first two characters of MGsExePath (a path starting "C:" gives
        /// "C:"). It resolves the working folder through cGenUtil and hands both to a new
        /// EvapDXRate. Failures come back through sError and lngError.
        /// </summary>
        public void SetEvaporator(ref bool MGboDevPC, ref string MGsExePath, ref string sError, ref long lngError)
        {
            string sDrive = "";
            string sFolderPath = "";
            string sSection = "SetApplication";
            try
            {
                Utilities.InitRoutine(ref sError, ref lngError);
                // This throws when MGsExePath is shorter than two characters, and the catch below
                // turns that into sError and lngError.
                sDrive = MGsExePath.Substring(0, 2);
                EvapDXRate oEvapDXRate = new EvapDXRate();
                sFolderPath = cGenUtil.SetPhysPropWorkingFolder(ref MGboDevPC, ref MGsExePath, ref lngError, ref sError);
                // A positive lngError from the folder lookup stops here, so SetPPLWF is not called
                // after a failed lookup.
                if (lngError > 0)
                {
                    return;
                }
                oEvapDXRate.SetPPLWF(sFolderPath, ref lngError, ref sError, sDrive);
                if (lngError > 0)
                {
                    return;
                }
            } catch (Exception e)
            {
                // An exception is reported with the section name and its HResult instead of
                // propagating to the caller.
                sError = CMsgFixed.MsgFixed(e.Message, "", "", "", sSection);
                lngError = e.HResult;
            }
        }

        /// <summary>
        /// True when the object's string form parses as a double under the current culture. Null
        /// converts to an empty string and gives false.
        /// </summary>
        public static bool IsNumeric(object obj)
        {
            double var;
            return double.TryParse(Convert.ToString(obj), out var);
        }

        /// <summary>
        /// Reorders XX in place. Entries with boResult set come first, sorted by flROUT[iQ], and
        /// the rest follow in their original order. iMaxOK receives the count of the first group.
        /// </summary>
        public static void SortResult(int iQ, cDLL_Outputs[] XX, ref int iMaxOK)
        {
            bool boOK = false;
            bool boRej = false;
            cDLL_Outputs[] arXXOK = new cDLL_Outputs[0];
            cDLL_Outputs[] arXXRej = new cDLL_Outputs[0];
            cDLL_Outputs XX_Temp;
            int i;
            int j;
            int jMax;
            int iOK = -1;
            int iRej = -1;
            int k = -1;
            string sSeries = "";
            jMax = XX.Length;
            // A single entry is left in place and counted as accepted whatever its boResult is. An
            // empty array leaves iMaxOK unchanged.
            if (jMax == 1)
            {
                iMaxOK = jMax;
                return;
            }
            for (i = 0; i < jMax; i++)
            {
                // Splits the entries into accepted and rejected lists, each keeping the original
                // relative order.
                if (XX[i].boResult)
                {
                    iOK++;
                    boOK = true;
                    Array.Resize(ref arXXOK, iOK + 1);
                    arXXOK[iOK] = XX[i];
                } else
                {
                    iRej++;
                    boRej = true;
                    Array.Resize(ref arXXRej, iRej + 1);
                    arXXRej[iRej] = XX[i];
                }
            }
            jMax = 0;
            if (boOK)
            {
                jMax = arXXOK.Length;
                iMaxOK = jMax;
                if (jMax > 1)
                {
                    k = 1;
                    // The sort direction depends on sSeries of the entry at index jMax-1 of XX as
                    // it stands before being rewritten.
                    sSeries = XX[jMax - 1].sSeries;
                    // SQD and EF sort the largest flROUT[iQ] first, and every other series sorts
                    // the smallest first. Example: values 3, 7, 5 become 7, 5, 3 for EF and 3, 5,
                    // 7 otherwise.
                    if (sSeries == "SQD" || sSeries == "EF")
                    {
                        for (i = k; i < jMax; i++)
                        {
                            j = i;
                            // Walks entry i toward the front, swapping with each neighbour it
                            // should precede. The prefix is already sorted, so only out-of-order
                            // pairs swap.
                            while (j > 0)
                            {
                                if (arXXOK[j].flROUT[iQ] > arXXOK[j - 1].flROUT[iQ])
                                {
                                    XX_Temp = arXXOK[j];
                                    arXXOK[j] = arXXOK[j - 1];
                                    arXXOK[j - 1] = XX_Temp;
                                }
                                j -= 1;
                            }
                        }
                    } else
                    {
                        for (i = k; i < jMax; i++)
                        {
                            j = i;
                            while (j > 0)
                            {
                                if (arXXOK[j].flROUT[iQ] < arXXOK[j - 1].flROUT[iQ])
                                {
                                    XX_Temp = arXXOK[j];
                                    arXXOK[j] = arXXOK[j - 1];
                                    arXXOK[j - 1] = XX_Temp;
                                }
                                j -= 1;
                            }
                        }
                    }
                }
                for (i = 0; i < jMax; i++)
                    XX[i] = arXXOK[i];
            }
            // Rejected entries fill the slots after the accepted ones. jMax is 0 here when nothing
            // was accepted, so they start at index 0.
            if (boRej)
            {
                for (i = 0; i < arXXRej.Length; i++)
                    XX[jMax + i] = arXXRej[i];
            }
        }

        /// <summary>
        /// Narrows XX by up to three FilterResult passes, using Tol's column and range for each
        /// stage. It stops as soon as six or fewer entries remain, and each early stop truncates XX
        /// and adds a warning code to sError.
        /// </summary>
        public static void FilterResultList(ref cDLL_Outputs[] XX, int iResCount, CResTol Tol, int iTarget, float flTarget, ref long lngError, ref string sError)
        {
            cDLL_Outputs[] arXX = new cDLL_Outputs[0];
            int i;
            int iNRes_BestSD = -1;
            int iNRes_BestTD = -1;
            int iNRes_BestTG = -1;
            int iBestShDpCol = Tol.iShDp;
            float BestShDpMin = Tol.ShDpMin;
            float BestShDpMax = Tol.ShDpMax;
            int iBestTDpCol = Tol.iTDp;
            float BestTDpMin = Tol.TDpMin;
            float BestTDpMax = Tol.TDpMax;
            int iBestTSatCol = Tol.iTSat;
            float BestTSatMin = Tol.TSatMin;
            float BestTSatMax = Tol.TSatMax;
            // With six or fewer results already, XX is left untouched and only warning W0990 is
            // added.
            if (boNResultsToShow(iResCount))
            {
                sError = cExceptions.FormatMessage(sError, "W0990", null, null);
                return;
            }
            // FilterResult works on the copy arXX, so XX keeps its contents until a stage's result
            // is copied back.
            Array.Resize(ref arXX, XX.Length);
            Array.Clear(arXX, 0, arXX.Length);
            for (i = 0; i < XX.Length; i++)
                arXX[i] = XX[i];
            // iResCount is the count to consider. FilterResult replaces the -1 start value of
            // iNRes_BestSD with the surviving count, which then feeds the next stage.
            FilterResult(iBestShDpCol, ref arXX, ref iResCount, ref iNRes_BestSD, BestShDpMin, BestShDpMax, iTarget, flTarget, ref lngError, ref sError);
            if (boNResultsToShow(iNRes_BestSD))
            {
                Array.Resize(ref XX, iNRes_BestSD);
                for (i = 0; i < iNRes_BestSD; i++)
                    XX[i] = arXX[i];
                sError = cExceptions.FormatMessage(sError, "W0991", null, null);
                return;
            }
            // The same pass runs on the next column, working on what the previous stage left in
            // arXX.
            FilterResult(iBestTDpCol, ref arXX, ref iNRes_BestSD, ref iNRes_BestTD, BestTDpMin, BestTDpMax, iTarget, flTarget, ref lngError, ref sError);
            if (boNResultsToShow(iNRes_BestTD))
            {
                Array.Resize(ref XX, iNRes_BestTD);
                for (i = 0; i < iNRes_BestTD; i++)
                    XX[i] = arXX[i];
                sError = cExceptions.FormatMessage(sError, "W0992", null, null);
                return;
            }
            // After the last stage, XX is truncated to the surviving count whether or not six or
            // fewer remain, with no further warning.
            FilterResult(iBestTSatCol, ref arXX, ref iNRes_BestTD, ref iNRes_BestTG, BestTSatMin, BestTSatMax, iTarget, flTarget, ref lngError, ref sError);
            if (boNResultsToShow(iNRes_BestTG))
            {
                Array.Resize(ref XX, iNRes_BestTG);
                for (i = 0; i < iNRes_BestTG; i++)
                    XX[i] = arXX[i];
            } else
            {
                Array.Resize(ref XX, iNRes_BestTG);
                for (i = 0; i < iNRes_BestTG; i++)
                    XX[i] = arXX[i];
            }
        }

        /// <summary>
        /// True for any count of six or fewer, which also covers 1, zero and negative counts.
        /// </summary>
        private static bool boNResultsToShow(int iResCount)
        {
            bool boNResultsToShow = false;
            const int MAX_RESULTS = 6;
            if (iResCount <= MAX_RESULTS || iResCount == 1)
                boNResultsToShow = true;
            return boNResultsToShow;
        }

        /// <summary>
        /// Keeps those of the first iMaxOK entries of XX whose flROUT[iF] lies within FMin..FMax,
        /// writes them back into XX and sets iFiltered to the new length. An iMaxOK below 1
        /// defaults to XX.Length, and an iFiltered below 1 defaults to iMaxOK.
        /// </summary>
        public static void FilterResult(int iF, ref cDLL_Outputs[] XX, ref int iMaxOK, ref int iFiltered, float FMin, float FMax, int iTarget, float flTarget, ref long lngError, ref string sError)
        {
            cDLL_Outputs[] arXXOK = new cDLL_Outputs[0];
            cDLL_Outputs[] XXTemp = new cDLL_Outputs[0];
            int i;
            int ifOK = -1;
            int xnOK = -1;
            int SDModelOK = -1;
            int SDModel = -1;
            int jMax = -1;
            const string SECTION = "FilterResult";
            try
            {
                jMax = XX.Length;
                if (iMaxOK < 1)
                    iMaxOK = jMax;
                if (iFiltered < 1)
                    iFiltered = iMaxOK;
                // An array of exactly 10 entries returns unfiltered, after only the count defaults
                // above.
                if (jMax == 10)
                    return;
                // arXXOK receives the first iMaxOK entries, or all of XX when iMaxOK is not
                // smaller than its length.
                if (iMaxOK < jMax)
                {
                    for (i = 0; i <= iMaxOK - 1; i++)
                    {
                        xnOK += 1;
                        Array.Resize(ref arXXOK, xnOK + 1);
                        arXXOK[xnOK] = XX[i];
                    }
                } else
                {
                    for (i = 0; i <= jMax - 1; i++)
                    {
                        Array.Resize(ref arXXOK, i + 1);
                        arXXOK[i] = XX[i];
                    }
                }
                // This is the index of the X-marked entry before filtering, used at the end to
                // re-add it if the range drops it.
                SDModel = GetSDTModel(arXXOK, iTarget, flTarget);
                // A minimum that equals cDllConsts.flUNDEF to the nearest whole number, or is
                // negative, counts as absent. If the maximum is also absent, the candidates pass
                // through unfiltered; otherwise the range becomes 0..FMax.
                if (Math.Round(FMin - cDllConsts.flUNDEF) == 0 || FMin < 0)
                {
                    if (Math.Round(FMax - cDllConsts.flUNDEF) == 0 || FMax < 0)
                    {
                        iFiltered = arXXOK.Length;
                        Array.Resize(ref XX, iFiltered);
                        for (i = 0; i <= iFiltered - 1; i++)
                            XX[i] = arXXOK[i];
                        return;
                    } else
                    {
                        FMin = 0;
                    }
                }
                ifOK = -1;
                for (i = 0; i <= iMaxOK - 1; i++)
                {
                    // Differences are rounded to four decimals, so values a hair outside count as
                    // inside. Example: flROUT 5.00004 with FMax 5 gives 0.00004, which rounds to 0
                    // and is kept.
                    if (Math.Round(arXXOK[i].flROUT[iF] - FMin, 4) >= 0 && Math.Round(arXXOK[i].flROUT[iF] - FMax, 4) <= 0)
                    {
                        ifOK += 1;
                        Array.Resize(ref XXTemp, ifOK + 1);
                        XXTemp[ifOK] = arXXOK[i];
                    }
                }
                // When nothing falls in range, XX is left as it was and iFiltered reports its full
                // length.
                if (XXTemp.Length < 1)
                {
                    iFiltered = XX.Length;
                    return;
                }
                iFiltered = XXTemp.Length;
                SDModelOK = GetSDTModel(XXTemp, iTarget, flTarget);
                Array.Resize(ref XX, iFiltered);
                for (i = 0; i <= iFiltered - 1; i++)
                    XX[i] = XXTemp[i];
                // If filtering removed every X-marked entry but one existed before, that entry is
                // appended, so the result can hold one more than the in-range count.
                if (SDModelOK < 0 && SDModel >= 0)
                {
                    Array.Resize(ref XX, iFiltered + 1);
                    XX[iFiltered] = arXXOK[SDModel];
                }
                iFiltered = XX.Length;
            } catch (Exception e)
            {
                sError = CMsgFixed.MsgFixed(e.Message, "", "", "", SECTION);
                lngError = e.HResult;
            }
        }
        /// <summary>
        /// Cuts RTS to at most six entries around the one GetBestModel picks, and sets iBestRTS to
        /// that entry's position in the result. It also keeps an X-marked entry when RTS has one.
        /// </summary>
        public static void GetResultsToShow(int iTarget, ref cDLL_Outputs[] RTS, float TargetTol, float flTarget, ref int iBestRTS, ref string sErrMsg)
        {
            int MAX_RESULTS = 6;
            int i;
            int SDModel = -1;
            int iBestModel = -1;
            int iCopyFrom = -1;
            int iCopyTo = -1;
            // A single entry is returned as is, and iBestRTS is left untouched.
            if (RTS.Length == 1)
                return;
            iBestModel = GetBestModel(ref RTS, iTarget, flTarget);
            iBestRTS = -1;
            if (RTS.Length <= MAX_RESULTS)
                MAX_RESULTS = RTS.Length;
            cDLL_Outputs[] temp = new cDLL_Outputs[0];
            Array.Resize(ref temp, MAX_RESULTS);
            // Only a best index above 0 builds a window around it. Index 0 falls through to the
            // plain leading slice below.
            if (iBestModel > 0)
            {
                if (TargetTol > 0)
                {
                    // The window is centred on the best entry, clamped to the array ends and
                    // copied in reverse. Example: with 10 entries and best 7, the window is 4..9,
                    // temp holds RTS[9] down to RTS[4], and iBestRTS = 9 - 7 = 2. With best 9, the
                    // window becomes 4..9 and iBestRTS is 0.
                    iCopyFrom = iBestModel - (int)(Math.Floor(MAX_RESULTS / 2.0));
                    iCopyTo = iCopyFrom + MAX_RESULTS - 1;
                    if (iCopyTo > RTS.Length - 1)
                    {
                        iCopyTo = RTS.Length - 1;
                        iCopyFrom = iCopyTo - MAX_RESULTS + 1;
                    }
                    if (iCopyFrom < 0)
                        iCopyFrom = 0;
                    // Clamping at the start can shrink the window. Example: 6 entries with best 1
                    // give -2..3, clamped to 0..3, so only four entries are kept.
                    MAX_RESULTS = iCopyTo - iCopyFrom + 1;
                    Array.Resize(ref temp, MAX_RESULTS);
                    for (i = 0; i < MAX_RESULTS; i++)
                    {
                        int iC = iCopyTo - i;
                        temp[i] = RTS[iC];
                    }
                    iBestRTS = (iCopyTo - iBestModel);
                } else
                {
                    // Without a tolerance, the window ends one past the best entry and runs
                    // backward. Example: 10 entries with best 3 give five entries, RTS[4] down to
                    // RTS[0], and iBestRTS 1. A best entry at the last index has nothing after it,
                    // so it goes first.
                    iCopyFrom = iBestModel + 1;
                    if (iCopyFrom >= RTS.Length)
                    {
                        iCopyFrom = RTS.Length - 1;
                        iBestRTS = 0;
                    } else
                    {
                        iBestRTS = 1;
                    }
                    MAX_RESULTS = Math.Min(MAX_RESULTS, iCopyFrom + 1);
                    Array.Resize(ref temp, MAX_RESULTS);
                    for (i = 0; i < MAX_RESULTS; i++)
                    {
                        int iC = iCopyFrom - i;
                        temp[i] = RTS[iC];
                    }
                }
            } else
            {
                // The plain leading slice keeps the original order, and iBestRTS becomes 0.
                for (i = 0; i < MAX_RESULTS; i++)
                    temp[i] = RTS[i];
                iBestRTS = iBestModel;
            }
            // If the window has no X-marked entry, the one GetSDTModel finds in all of RTS
            // replaces the last slot. If RTS has none either, sErrMsg is replaced with E0750 and
            // the window is kept.
            SDModel = GetSDTModel(temp, iTarget, flTarget);
            if (SDModel < 0)
            {
                iCopyFrom = GetSDTModel(RTS, iTarget, flTarget);
                if (iCopyFrom < 0)
                {
                    sErrMsg = cExceptions.FormatMessage("", "E0750", null, null);
                } else
                {
                    temp[MAX_RESULTS - 1] = RTS[iCopyFrom];
                }
            }
            // RTS is shrunk to the window size and overwritten with it.
            Array.Resize(ref RTS, MAX_RESULTS);
            for (i = 0; i < MAX_RESULTS; i++)
                RTS[i] = temp[i];
        }

        /// <summary>
        /// Returns the index of the entry whose flROUT[iTarget] best matches flTarget, falling back
        /// to 0 when none qualifies.
        /// </summary>
        private static int GetBestModel(ref cDLL_Outputs[] GR, int iTarget, float flTarget, bool boPositive = false)
        {
            int iBestModel = -1;
            int iResults;
            int i;
            float dNearest = 1e+35f;
            float dHighest = cDllConsts.flUNDEF;
            float dTestValue = cDllConsts.flUNDEF;
            iResults = GR.Length;
            // With a defined target, the nearest entry by absolute difference wins, or with
            // boPositive the nearest at or above the target. Example: target 10 with values 9.5
            // and 11 gives 9.5 by default and 11 with boPositive. Ties keep the earlier entry
            // because the comparisons are strict.
            if (Math.Round(flTarget - cDllConsts.flUNDEF, 4) != 0)
            {
                if (boPositive)
                {
                    for (i = 0; i < iResults; i++)
                    {
                        dTestValue = GR[i].flROUT[iTarget] - flTarget;
                        if (dTestValue >= 0 && dTestValue < dNearest)
                        {
                            dNearest = dTestValue;
                            iBestModel = i;
                        }
                    }
                } else
                {
                    for (i = 0; i < iResults; i++)
                    {
                        dTestValue = GR[i].flROUT[iTarget] - flTarget;
                        if (Math.Abs(dTestValue) < dNearest)
                        {
                            dNearest = Math.Abs(dTestValue);
                            iBestModel = i;
                        }
                    }
                }
            } else
            {
                // With no target, this picks the entry with the largest positive flROUT[iTarget] -
                // flUNDEF.
                for (i = 0; i < iResults; i++)
                {
                    dTestValue = GR[i].flROUT[iTarget] - flTarget;
                    if (dTestValue > 0)
                    {
                        if (dTestValue > dHighest)
                        {
                            dHighest = dTestValue;
                            iBestModel = i;
                        }
                    }
                }
            }
            if (iBestModel < 0)
                iBestModel = 0;
            return iBestModel;
        }

        /// <summary>
        /// Finds an entry whose sDelTime contains X or x, returning its index in GR, or -1 when
        /// there is none.
        /// </summary>
        private static int GetSDTModel(cDLL_Outputs[] GR, int iTarget, float flTarget)
        {
            bool boXFound = false;
            int iBestModel = -1;
            int iNegative = -1;
            int iResults;
            int i;
            cDLL_Outputs[] arXFound = new cDLL_Outputs[0];
            float dTestValue = cDllConsts.flUNDEF;
            float dNearest = 1e+35f;
            int iXFound = -1;
            iResults = GR.Length;
            for (i = 0; i < iResults; i++)
            {
                if (GR[i].sDelTime.Contains("X") || GR[i].sDelTime.Contains("x"))
                {
                    boXFound = true;
                    iXFound += 1;
                    Array.Resize(ref arXFound, iXFound + 1);
                    arXFound[iXFound] = GR[i];
                    // With no target, the first X-marked entry is returned. Otherwise the smallest
                    // non-negative difference wins, but the first X-marked entry below the target
                    // ends the scan. Example: X values 12, 10.5, 9 with target 10 pick 10.5.
                    if (Math.Round(flTarget - cDllConsts.flUNDEF, 4) != 0)
                    {
                        dTestValue = arXFound[iXFound].flROUT[iTarget] - flTarget;
                        if (dTestValue >= 0 && dTestValue < dNearest)
                        {
                            dNearest = dTestValue;
                            iBestModel = i;
                        } else
                        {
                            if (dTestValue < 0)
                            {
                                iNegative = i;
                                break;
                            }
                        }
                    } else
                    {
                        iBestModel = i;
                        return iBestModel;
                    }
                }
            }
            // If X-marked entries exist but none at or above the target was seen before the scan
            // stopped, the first one below the target is returned.
            if (boXFound && iBestModel < 0)
                iBestModel = iNegative;
            return iBestModel;
        }
    }
}
