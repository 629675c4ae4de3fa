/*
 * Wraps an evaporator calculation engine in a session object that keeps its state in three fields:
 * the MyGlobal settings, the psUNITS unit table and the CEvap engine. OpenSession fills the
 * settings and unit table and only then creates the engine, so it has to run before CalcTMean,
 * Calculate or any formatting. OpenDB and CloseSession manage the connection held in
 * MyGlobal.dbCN, and SetApplication records the application type that Calculate checks before
 * dispatching. ConvertSTEvapInput converts caller values into unit system 0 and stores the
 * caller's unit index. FormatSTEvapOutput converts results back to that index and renders them as
 * strings, with GetMsg and FormatConvertMsg rewriting the values inside messages.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using CLDBDLL;
using clDeclare;
using clUtilities;
using CLDeliveryTime;
using CLMeasUnitSystem;
using clPhysProp;
 
namespace sTcsIDLL {
	/// <summary>
	/// Most public methods report problems through the ref pair sError/lngError instead of
	/// throwing. CalcTMean and ConvertSTEvapInput have no try/catch of their own, so exceptions
	/// raised in them reach the caller.
	/// </summary>
	public class stDLLMain  {
        /// <summary>
        /// Holds the session settings: application type, unit index, decimal separators, executable
        /// path and database connection. CalculateSTHEX passes this field by ref to the engine, so
        /// changes the engine makes are kept for later calls.
        /// </summary>
        cMyGlobals                                      MyGlobal = new cMyGlobals();
        
        /// <summary>
        /// Outer index is a unit system and inner index a quantity; each entry supplies sFormat and
        /// sLabel for display. The list stays empty until InitPgm in OpenSession fills it, so any
        /// formatting before that fails on the index.
        /// </summary>
        List<List<CUnitConversion>>			    psUNITS = new List<List<CUnitConversion>>();

	#region Evap
		/// <summary>
		/// Stays null until OpenSession gets past both init steps; Calculate and CalcTMean
		/// dereference it without a check.
		/// </summary>
		CEvap cEvap;
		
        /// <summary>
        /// Dispatches to the engine only when the stored application type is Evaporator; for any
        /// other value it returns with DataOut, sError and lngError untouched. The MyGlobal
        /// parameter hides the field of the same name, so callers choose which settings object the
        /// engine may change. iCase is forwarded as given; CalculateSTHEX sends -1.
        /// </summary>
        public void Calculate(cDLL_Inputs DataIn, ref cDLL_Outputs[] DataOut,
            ref cMyGlobals MyGlobal, ref string sError, ref long lngError,
            ref int iRTH, int iCase = -1) {
            
            if (MyGlobal.iApp == (int)cDeclare.enumApp.Evaporator) {
                cEvap.EvapDXCalc(DataIn, ref DataOut, ref MyGlobal, 
                    ref sError, ref lngError, ref iRTH, iCase);
            }

        }

        /// <summary>
        /// Inizializza i dati e le unita' di misura.
        /// Da eseguire all'inizio di ogni sessione con Shell & Tube/Inc
        /// </summary>
        /// <param name="sVersSW"></param>
        /// <param name="sError"></param>
        /// <param name="lngError"></param>
        public void OpenSession(String sVersSW, ref string sError, ref long lngError) {

            const string SUB_NAME = "OpenSession";


            // Every exception in the steps below is turned into a message tagged with SUB_NAME
            // plus the exception's HResult.
            try {
                //  ===========================
                //  Initialize data 
                //  ===========================
                Utilities.InitRoutine(ref sError, ref lngError);
                // ExePath runs before InitPgm. After each step a nonzero lngError stops the
                // session setup, so an earlier failure keeps InitPgm from running with incomplete
                // settings.
                cInitPgm cInit = new cInitPgm();  
                cInit.ExePath(ref MyGlobal, ref sError, ref lngError);
                if (lngError != 0) return;

                //  ==================================================
                //  Open Text list of unit measurement
                //  ==================================================
                cInit.InitPgm(ref MyGlobal, ref psUNITS, sVersSW, ref sError, ref lngError);
                if (lngError != 0) return;
                // The engine is created last, so a failed or aborted OpenSession on the first call
                // leaves cEvap null. On a repeated call the previous instance is replaced only
                // when both steps succeed.
                cEvap = new CEvap();

            } catch (Exception ex) {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", SUB_NAME);
                lngError = ex.HResult;
            }

        }

        /// <summary>
        /// Calcola le temperature del refrigerante (inizio, media, bolla)
        /// </summary>
        public CRefTpOut CalcTMean(CRefTpIn DataIn, ref string sError, ref long lngError) {

            // Starts as an empty object, which is what the caller receives when SetRef_E fails or
            // sCfg is not "Evap".
            CRefTpOut                           RefOut = new CRefTpOut();
            string                              sCfg = DataIn.sCfg;
            float                               flTeBubble, flTeStart, flTeMean, flTCbub, flTCdew;
            // The refrigerant code is converted to int for SetRef_E, but the untouched
            // DataIn.RefCode is what CalculateRTMean receives.
            int                                 iRefCode = Convert.ToInt32(DataIn.RefCode);

            // The refrigerant has to be set on the engine before any of the temperature routines
            // below, since they use the engine's current refrigerant.
            cEvap.SetRef_E(iRefCode, ref lngError, ref sError);
            if (lngError != 0) return RefOut;

            // Exact, case-sensitive comparison; any other configuration string returns the empty
            // RefOut with no error set.
            if (sCfg == "Evap") {
                flTCbub = DataIn.TCbub;
                flTCdew = DataIn.TCdew;
                // Bubble and start temperatures are both seeded from TeDew, so the initial mean
                // equals TeDew (for example, TeDew = 5 gives 0.5 × (5 + 5) = 5). CalculateRTMean
                // then refines all three by ref.
                flTeBubble = DataIn.TeDew;
                flTeStart = DataIn.TeDew;
                flTeMean = 0.5f * (flTeBubble + flTeStart);

                // A bubble temperature below -275, which is under absolute zero on the Celsius
                // scale, leads to CalculateTCond filling both condensing temperatures by ref
                // before the mean calculation uses flTCbub.
                if (flTCbub < -275f) {
                    cEvap.CalculateTCond(ref flTCbub, ref flTCdew, ref lngError, ref sError);
                }

                // Errors from CalculateTCond or CalculateRTMean stay in lngError/sError, and
                // RefOut is still built from whatever values the calls left.
                cEvap.CalculateRTMean(true, DataIn.RefCode, ref flTCbub, DataIn.SubC,
                    ref flTeBubble, ref flTeMean, ref flTeStart, ref lngError, ref sError);

                // TCbub and TCdew are echoed from DataIn, not the values CalculateTCond may have
                // computed. TeDew in the result is set to the computed bubble temperature.
                RefOut = new CRefTpOut() {
                    TeStart         = flTeStart,
                    TeMean          = flTeMean,
                    TeBubble        = flTeBubble,
                    sCfg            = DataIn.sCfg,
                    RefCode         = DataIn.RefCode,
                    TCbub           = DataIn.TCbub,
                    TCdew           = DataIn.TCdew,
                    SubC            = DataIn.SubC,
                    TeDew           = flTeBubble
                };
            }

            return RefOut;
        }

        /// <summary>
        /// Esegue il calcolo con i dati globali della sessione
        /// </summary>
        public void CalculateSTHEX(cDLL_Inputs DataIn, ref cDLL_Outputs[] DataOut,
            ref string sError, ref long lngError, ref int iRTH) {

            // Runs the calculation against the session's own MyGlobal, so the application type set
            // by SetApplication decides whether anything is computed.
            Calculate(DataIn, ref DataOut, ref MyGlobal, ref sError, ref lngError, ref iRTH, -1);
        }

        /// <summary>
        /// Apre la connessione al database
        /// </summary>
        public void OpenDB(int iPVER, string sFile, ref string sError, ref long lngError) {
            const string SUB_NAME = "OpenDB";

            try {
                Utilities.InitRoutine(ref sError, ref lngError);

                // A non-negative iPVER clears sFile, so the start-up connection is opened with an
                // empty path. A negative iPVER keeps the caller's file, for example iPVER = -1
                // with a given file name opens that file.
                MyGlobal.iPVER = iPVER;
                if (iPVER >= 0) sFile = "";

                // An already open connection is closed first, so repeated OpenDB calls replace the
                // connection rather than keeping two. A non-null connection that is not open is
                // not closed here.
                if (MyGlobal.dbCN != null && MyGlobal.dbCN.State == ConnectionState.Open) {
                    cDBDLL.CloseDBConn(ref MyGlobal.dbCN);
                }
                // The field is passed by ref, so the new connection object is stored straight into
                // MyGlobal.dbCN.
                cDBDLL.OpenStartUpConnection(ref MyGlobal.dbCN, ref sError, ref lngError, sFile);

            } catch (Exception ex) {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", SUB_NAME);
                lngError = ex.HResult;
            }

        }
     
        /// <summary>
        /// Setta il tipo di apparecchiatura di cui calcolare la sT
        /// 1) Evaporator
		///
		/// invocazione fatta dopo la open section
        /// </summary>
        public void SetApplication(  int iApp, 
                                    ref string sError, ref long lngError) {
            const string SUB_NAME = "SetApplication";

            Utilities.InitRoutine(ref sError, ref lngError);

			// Stored before validation and outside the try, so an unsupported value still becomes
			// the session's application type and Calculate will then skip the engine.
			MyGlobal.iApp = iApp;
            try {
                cDLLUtil DLLUtil = new cDLLUtil();
                 
                // Evaporator is the only application this method accepts. SetEvaporator receives
                // the developer flag and executable path by ref and may update both in MyGlobal.
                if (iApp == (int)cDeclare.enumApp.Evaporator) {
                    DLLUtil.SetEvaporator(ref MyGlobal.boDevPC, ref MyGlobal.sExePath, ref sError, ref lngError);
                }
                else {
                    // Any other application type yields error code 500000 and message E0001
                    // carrying the rejected value.
                    lngError = 500000;
                    sError = cExceptions.FormatMessage("", "E0001", iApp, null, -999);
                }


            } catch (Exception ex) {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", SUB_NAME);
                lngError = ex.HResult;
            }

        }

        /// <summary>
        /// Chiude la sessione e le conessioni
        /// </summary>
        /// <param name="sError"></param>
        /// <param name="lngError"></param>
        /// 
		/// invocazione fatta prima di uscir dall'applicazione
        public void CloseSession( ref string sError, ref long lngError, OleDbConnection cn = null) {
            // Closes only the connection held in MyGlobal.dbCN; exceptions are turned into the
            // message and HResult pair like the other entry points.
            const string SUB_NAME = "CloseSession";

            try {
                //  ===========================
                //  Initialize data 
                //  ===========================
                Utilities.InitRoutine(ref sError, ref lngError);


                //  ===========================
                //  Close Connections 
                //  ===========================
                cDBDLL.CloseDBConn(ref MyGlobal.dbCN);
            

            } catch (Exception ex) {
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", SUB_NAME);
                lngError = ex.HResult;
            }

        }

        /// <summary>
        /// Formatta l'array di output nella classe CDLL_OutStr, facile fruibile
        /// dal C#
        /// </summary>
        public void FormatSTEvapOutput(cDLL_Outputs[] DataOut, ref List<CDLL_OutStr> sOUT, 
           ref string sError, ref long lngError) {


			CDLL_OutStr										newOUT;
			int												i, iMUS;
			
			
            // The unit index comes from MyGlobal.iUNIT, which ConvertSTEvapInput sets. Results are
            // therefore shown in the units the inputs were given in when that method ran earlier
            // in the session.
            iMUS = MyGlobal.iUNIT;

            // Only the first element is checked for null. When the guard fails, sOUT is left as
            // the caller passed it.
            if (DataOut != null && DataOut.Length > 0 && DataOut[0] != null) {

                // Converts DataOut in place first, so every flROUT value read below is already in
                // unit system iMUS.
                ConvertSTEvapOutput (ref DataOut, iMUS, ref sError, ref lngError);
				
                // A fresh list replaces the caller's list each time, so results from an earlier
                // call are not kept.
                sOUT = new List<CDLL_OutStr>();

                for (i = 0; i < DataOut.Length; i++) {
                    // Uses the same iErrLevel filter as ConvertSTEvapOutput, so only converted
                    // rows are formatted. Filtered rows are skipped, so positions in sOUT can
                    // differ from positions in DataOut.
                    if (DataOut[i].iErrLevel == -1 || DataOut[i].iErrLevel == 0) {

                        // Each physical value is rendered with Utilities.DM and the sFormat of
                        // psUNITS[iMUS][quantity]. Codes, counts and the result flag use "0",
                        // strPsat uses "0.000", and boResult is mapped to 1 or 0 first.
                        newOUT = new CDLL_OutStr() {

							strModel			= DataOut[i].sModel,
							
							strBrineFlowRate = Utilities.DM(DataOut[i].flROUT[5], 
								psUNITS[iMUS][39].sFormat) ,
							strBrineInTemp = Utilities.DM(DataOut[i].flROUT[6], psUNITS[iMUS][1].sFormat) ,
							strBrineOutTemp = Utilities.DM(DataOut[i].flROUT[22],
								psUNITS[iMUS][1].sFormat) ,
							strBrineMeanTemp = Utilities.DM(DataOut[i].flROUT[23],
								psUNITS[iMUS][1].sFormat) ,
							strBrineDp = Utilities.DM(DataOut[i].flROUT[45], 
								psUNITS[iMUS][30].sFormat) ,

							strRefDp = Utilities.DM(DataOut[i].flROUT[64], 
								psUNITS[iMUS][30].sFormat) ,
							strRefDpCondExpV = Utilities.DM(DataOut[i].flROUT[65], 
								    psUNITS[iMUS][30].sFormat) ,
							
							strVaporInQuality = Utilities.DM(DataOut[i].flROUT[72],
								psUNITS[iMUS][44].sFormat) ,
							strTeStart = Utilities.DM(DataOut[i].flROUT[73],
								psUNITS[iMUS][1].sFormat) ,
								strTeDewCalc = Utilities.DM(DataOut[i].flROUT[74],
								                       psUNITS[iMUS][1].sFormat) ,
							strTotalCapacity = Utilities.DM(DataOut[i].flROUT[75],
								psUNITS[iMUS][41].sFormat) ,
							strBrineSpecHeat = Utilities.DM(DataOut[i].flROUT[88],
								psUNITS[iMUS][3].sFormat) ,							
							strBrineTherCond = Utilities.DM(DataOut[i].flROUT[89],
								psUNITS[iMUS][4].sFormat) ,
							strBrineDens = Utilities.DM(DataOut[i].flROUT[90],
								psUNITS[iMUS][2].sFormat) ,
							strBrineDynVisc = Utilities.DM(DataOut[i].flROUT[91],
								psUNITS[iMUS][5].sFormat) ,
							strRefMassFlow = Utilities.DM(DataOut[i].flROUT[92],
								psUNITS[iMUS][47].sFormat) ,
							strBrineFreezP = Utilities.DM(DataOut[i].flROUT[223],
								psUNITS[iMUS][1].sFormat) ,
							strVelRef = Utilities.DM(DataOut[i].flROUT[58],
								psUNITS[iMUS][16].sFormat) ,
							strGRef = Utilities.DM(DataOut[i].flROUT[94],
								psUNITS[iMUS][39].sFormat) ,
							strHF = Utilities.DM(DataOut[i].flROUT[99],
								psUNITS[iMUS][46].sFormat) ,
							strMeanHTC = Utilities.DM(DataOut[i].flROUT[232],
								psUNITS[iMUS][10].sFormat) ,

							strLMTD = Utilities.DM(DataOut[i].flROUT[77],
								psUNITS[iMUS][0].sFormat) ,
							strTeDewCalcOHC = Utilities.DM(DataOut[i].flROUT[80],
								psUNITS[iMUS][1].sFormat) ,
							strTRefOut =  Utilities.DM(DataOut[i].flROUT[81],
								psUNITS[iMUS][1].sFormat) ,
							 
							 strRefDpNoDist = Utilities.DM(DataOut[i].flROUT[57],
								psUNITS[iMUS][30].sFormat) ,
							strRefDpDist = Utilities.DM(DataOut[i].flROUT[59],
								psUNITS[iMUS][30].sFormat) ,
							strTRefInDist = Utilities.DM(DataOut[i].flROUT[111],
								psUNITS[iMUS][1].sFormat) ,
							strXRefInDist =  Utilities.DM(DataOut[i].flROUT[60],
								psUNITS[iMUS][44].sFormat) ,
							strVShellCross =  Utilities.DM(DataOut[i].flROUT[28],
								psUNITS[iMUS][16].sFormat) ,
							strReShellCross =  Utilities.DM(DataOut[i].flROUT[29],
								psUNITS[iMUS][18].sFormat) ,
							strVShellWindow =  Utilities.DM(DataOut[i].flROUT[36],
								psUNITS[iMUS][16].sFormat) ,
							strVShellNozzle = Utilities.DM(DataOut[i].flROUT[32],
								psUNITS[iMUS][16].sFormat) ,
							strMinRMFRCirc = Utilities.DM(DataOut[i].flROUT[100],
								psUNITS[iMUS][39].sFormat) ,
							strMaxVFRShell = Utilities.DM(DataOut[i].flROUT[108],
								psUNITS[iMUS][39].sFormat) ,
							strMinVFRShell = Utilities.DM(DataOut[i].flROUT[230],
								psUNITS[iMUS][39].sFormat) ,
							strVRefVapor = Utilities.DM(DataOut[i].flROUT[58],
								psUNITS[iMUS][16].sFormat) ,
							strVRefOut = Utilities.DM(DataOut[i].flROUT[50],
								psUNITS[iMUS][16].sFormat) ,
							strPsat = Utilities.DM(DataOut[i].flROUT[84],
								"0.000") ,
							
							strHTSExtSmooth = Utilities.DM(DataOut[i].flROUT[221],
								psUNITS[iMUS][41].sFormat) ,
							strNomCapacity = Utilities.DM(DataOut[i].flROUT[4],
								psUNITS[iMUS][41].sFormat) ,
							
							strTeDewNom = Utilities.DM(DataOut[i].flROUT[229],
								psUNITS[iMUS][1].sFormat) ,
							strFoulingFactorShell = Utilities.DM(DataOut[i].flROUT[12],
								psUNITS[iMUS][22].sFormat) ,
							strFoulingFactorTubes = Utilities.DM(DataOut[i].flROUT[13],
								psUNITS[iMUS][22].sFormat) ,
							strTcBub = Utilities.DM(DataOut[i].flROUT[9],
								psUNITS[iMUS][1].sFormat) ,
							strTcDew = Utilities.DM(DataOut[i].flROUT[228],
								psUNITS[iMUS][1].sFormat) ,
							strSubC = Utilities.DM(DataOut[i].flROUT[10],
								psUNITS[iMUS][0].sFormat) ,
							
							strT_ExpV_In = Utilities.DM(DataOut[i].flROUT[234],
								psUNITS[iMUS][1].sFormat) ,							
							strSuperHeat = Utilities.DM(DataOut[i].flROUT[8],
								psUNITS[iMUS][0].sFormat) ,
							
							strOilMF = Utilities.DM(DataOut[i].flROUT[105],
								psUNITS[iMUS][25].sFormat) ,
							strOilDynVisc = Utilities.DM(DataOut[i].flROUT[106],
								psUNITS[iMUS][5].sFormat) ,
							 
							strBrineCode = Utilities.DM(DataOut[i].flROUT[1],
								"0") ,
							strBrineConc = Utilities.DM(DataOut[i].flROUT[2],
								psUNITS[iMUS][25].sFormat) ,
							strRefCode = Utilities.DM(DataOut[i].flROUT[3],
								"0") ,
							strRefNPasses = Utilities.DM(DataOut[i].flROUT[149],
								"0") ,
							strBrineNPasses = Utilities.DM(DataOut[i].flROUT[150],
								"0") ,
							strBaffles = Utilities.DM(DataOut[i].flROUT[185],
								"0") ,
							strNTubes = Utilities.DM(DataOut[i].flROUT[194],
								"0") ,
							
							 
							strResult = Utilities.DM(
							Utilities.Iif<int>(DataOut[i].boResult,  1,  0),
								"0") ,
						
							strAppType = Utilities.DM(DataOut[i].iApp,
								"0") ,
							strErrLevel = Utilities.DM(DataOut[i].iErrLevel,
								"0") ,
							strErr = Utilities.DM(DataOut[i].lngErr,
								"0") ,
							strTubeLength = Utilities.DM(DataOut[i].flLength,
								"0") ,
							strBrineVol = Utilities.DM(DataOut[i].flShellVolume,
								"0") ,
							strRefReserve = Utilities.DM(DataOut[i].flRefReserve,
								"0") ,
							strRefVol = Utilities.DM(DataOut[i].flRefVolume,
								"0") ,
							strShellIDE = Utilities.DM(DataOut[i].flShellDE, 
								 "0")
							
                        };
                        
                        // Rows are appended in DataOut order.
                        sOUT.Add(newOUT);
                    }
                }
            }

			// sError is passed both as the message and as the error text, so GetMsg rewrites it in
			// place. When lngError is negative it stays the same, because GetMsg copies sError
			// onto itself.
			if (!string.IsNullOrEmpty(sError))	GetMsg(ref sError, iMUS, MyGlobal.sDecSep, MyGlobal.sDecSepForbid,
				                                       ref sError, ref lngError);

		}

		/// <summary>
        /// Converte tutto l'array di output in uscita dal vecchio codice
        /// dall'unita' di default (inch - °F) a quella selezionata dall'utente
        /// </summary>
        private void ConvertSTEvapOutput(ref cDLL_Outputs[] DataOut, int iMUS, 
		    ref string sError, ref long lngError) {

			
            // Grows to i + 1 each time a row passes the filter. Array.Resize fills any skipped
            // positions with null, so arOUT index i always matches DataOut index i.
            cDLL_Outputs[] arOUT = new cDLL_Outputs[0];
		
            int								i, j, iLen, k;

            const string SUB_NAME = "ConvertSTEvapOutput";

            try {
				
                if (DataOut != null && DataOut.Length > 0 && DataOut[0] != null) {
                    iLen = DataOut[0].flROUT.Length;
                    for (i = 0; i < DataOut.Length; i++) {
                        if (DataOut[i].iErrLevel == -1 || DataOut[i].iErrLevel == 0) {
                            // Example: with rows 0 and 2 kept and row 1 filtered, the array
                            // becomes length 1, then length 3 with position 1 null.
                            Array.Resize<cDLL_Outputs>(ref arOUT, i + 1);
                            // The new object receives only the indices assigned below. Every
                            // flROUT entry is later copied back over DataOut, so a new output
                            // index needs its own line here or it loses its engine value.
                            arOUT[i] = new cDLL_Outputs();
							
							
							//  Da °F,° C
												
						    arOUT [i].flROUT [5] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [5],psUNITS,     0, iMUS, 40, ref sError, ref lngError	);	//  kg/h m2 -> kg/(h*m2)
							// Every call converts from unit system 0 to iMUS. The fifth argument
							// picks the quantity in psUNITS, and errors accumulate in the shared
							// sError/lngError.
							arOUT [i].flROUT [6] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [6],psUNITS,     0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [22] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [22],psUNITS,    0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [23] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [23],psUNITS,    0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [45] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [45],psUNITS,    0, iMUS, 30, ref sError, ref lngError	); 	// Pa -> kPa
							arOUT [i].flROUT [64] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [64],psUNITS,    0, iMUS, 30, ref sError, ref lngError	); 	// Pa -> kPa
							arOUT [i].flROUT [65] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [65],psUNITS,    0, iMUS, 30, ref sError, ref lngError	); 	// Pa -> kPa
							arOUT [i].flROUT [72] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [72],psUNITS,    0, iMUS, 44, ref sError, ref lngError	);	// -
							arOUT [i].flROUT [73] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [73],psUNITS,    0, iMUS,  1, ref sError, ref lngError	); 	// °C
							arOUT [i].flROUT [74] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [74],psUNITS,    0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [75] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [75],psUNITS,    0, iMUS, 41, ref sError, ref lngError	); 	// W -> kW
							arOUT [i].flROUT [88] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [88],psUNITS,    0, iMUS,  3, ref sError, ref lngError	); 	// J/ (kg K) -> kJ (kg K)
							arOUT [i].flROUT [89] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [89],psUNITS,    0, iMUS,  4, ref sError, ref lngError	); 	// W/ (K m) -> (KW)/(K m)
							arOUT [i].flROUT [90] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [90],psUNITS,    0, iMUS,  2, ref sError, ref lngError	);	// kg/m3 -> kg/m3
							arOUT [i].flROUT [91] = (float)CMeasUnitSystem.UnitConversion (	
							    DataOut [i].flROUT [91],psUNITS,    0, iMUS,  5, ref sError, ref lngError	);	// Pa s -> mPa s
							arOUT [i].flROUT [92] = (float)CMeasUnitSystem.UnitConversion (									
                                DataOut[i].flROUT[92], psUNITS, 0, iMUS, 47, ref sError, ref lngError);  // kg/s -> kg/s
							arOUT [i].flROUT [223] = (float)CMeasUnitSystem.UnitConversion (							
							    DataOut [i].flROUT [223],psUNITS,   0, iMUS,  1, ref sError, ref lngError); 	// °C
							arOUT [i].flROUT [58] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [58],psUNITS,    0, iMUS, 16, ref sError, ref lngError	);	// m/s -> m /s
							arOUT [i].flROUT [94] = (float)CMeasUnitSystem.UnitConversion (												
                                DataOut[i].flROUT[94], psUNITS, 0, iMUS, 39, ref sError, ref lngError);  // (kg/s) m2
							arOUT [i].flROUT [99] = (float)CMeasUnitSystem.UnitConversion (								
                                DataOut[i].flROUT[99], psUNITS, 0, iMUS, 46, ref sError, ref lngError);  // kW/m2 -> kW/m2
							arOUT [i].flROUT [232] = (float)CMeasUnitSystem.UnitConversion (								
							    DataOut [i].flROUT [232],psUNITS,   0, iMUS, 10, ref sError, ref lngError);	// sto fisso su W/(m2 K)
							arOUT [i].flROUT [77] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [77],psUNITS,    0, iMUS,  0, ref sError, ref lngError);  	// K
							arOUT [i].flROUT [80] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [80],psUNITS,    0, iMUS,  1, ref sError, ref lngError);	// °C
							arOUT [i].flROUT [81] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [81],psUNITS,    0, iMUS,  1, ref sError, ref lngError);    // °C
							 
							arOUT [i].flROUT [57] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [57],psUNITS,    0, iMUS, 30, ref sError, ref lngError);  	// Pa -> kPa
							arOUT [i].flROUT [59] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [59],psUNITS,    0, iMUS, 30, ref sError, ref lngError);  	// Pa -> kPa
							arOUT [i].flROUT [111] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [111],psUNITS,   0, iMUS,  1, ref sError, ref lngError); 	// °C
							arOUT [i].flROUT [60] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [60],psUNITS,    0, iMUS, 44, ref sError, ref lngError);  	// -
							arOUT [i].flROUT [28] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [28],psUNITS,    0, iMUS, 16, ref sError, ref lngError);  	// m/s -> m /s
							arOUT [i].flROUT [29] = (float)CMeasUnitSystem.UnitConversion (				
                                DataOut[i].flROUT[29], psUNITS, 0, iMUS, 18, ref sError, ref lngError); // -
							arOUT [i].flROUT [36] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [36],psUNITS,    0, iMUS, 16, ref sError, ref lngError);	// m/s -> m /s
							arOUT [i].flROUT [32] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [32],psUNITS,    0, iMUS, 16, ref sError, ref lngError);	// m/s -> m /s
							arOUT [i].flROUT [100] = (float)CMeasUnitSystem.UnitConversion (				
							    DataOut [i].flROUT [100],psUNITS,   0, iMUS, 47, ref sError, ref lngError); 	// kg/s -> kg/s
							arOUT [i].flROUT [108] = (float)CMeasUnitSystem.UnitConversion (			
                                DataOut[i].flROUT[108], psUNITS, 0, iMUS, 40, ref sError, ref lngError);  // kg/(h*m2)
							arOUT [i].flROUT [230] = (float)CMeasUnitSystem.UnitConversion (			
                                DataOut[i].flROUT[230], psUNITS, 0, iMUS, 40, ref sError, ref lngError);  // kg/(h*m2)
							// Index 58 is converted again from the unchanged DataOut value with
							// the same quantity, so it ends with the same result as the earlier
							// line.
							arOUT [i].flROUT [58] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [58],psUNITS,    0, iMUS, 16, ref sError, ref lngError);    // m/s -> m/s
							arOUT [i].flROUT [50] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [50],psUNITS,    0, iMUS, 16, ref sError, ref lngError);	// m /s -> m /s
							// Converted with quantity 17, though FormatSTEvapOutput later prints
							// this slot with a fixed "0.000" format.
							arOUT [i].flROUT [84] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [84],psUNITS,    0, iMUS, 17, ref sError, ref lngError);    // -
							 
							arOUT [i].flROUT [221] = (float)CMeasUnitSystem.UnitConversion (					
                                DataOut[i].flROUT[221], psUNITS, 0, iMUS, 9, ref sError, ref lngError);   
							                                                                                          
							arOUT [i].flROUT [4] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [4],psUNITS,     0, iMUS, 41, ref sError, ref lngError   );     	//  W -> kW
							
							
							arOUT [i].flROUT [229] = (float)CMeasUnitSystem.UnitConversion (						
							    DataOut [i].flROUT [229],psUNITS,   0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [12] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [12],psUNITS,    0, iMUS, 22, ref sError, ref lngError	);  	// (m2.K)/W -> (m2.K)/W
							arOUT [i].flROUT [13] = (float)CMeasUnitSystem.UnitConversion (				
                                DataOut[i].flROUT[13], psUNITS, 0, iMUS, 22, ref sError, ref lngError); // (m2.K)/W -> (m2.K)/W
							arOUT [i].flROUT [9] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [9],psUNITS,     0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [228] = (float)CMeasUnitSystem.UnitConversion (						
							    DataOut [i].flROUT [228],psUNITS,   0, iMUS,  1, ref sError, ref lngError	);	// °C
							arOUT [i].flROUT [10] = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flROUT [10],psUNITS,    0, iMUS,  0, ref sError, ref lngError	);  	// K-> K
							
							arOUT [i].flROUT [234] = (float)CMeasUnitSystem.UnitConversion (			
                                DataOut[i].flROUT[234], psUNITS, 0, iMUS, 1, ref sError, ref lngError);     // °C
							                                                                                                                                                                                                  
							
							arOUT [i].flROUT [8] = (float)CMeasUnitSystem.UnitConversion (				
                                DataOut[i].flROUT[8], psUNITS, 0, iMUS, 0, ref sError, ref lngError);   
							
							
							arOUT [i].flROUT [105] = (float)CMeasUnitSystem.UnitConversion (				
                                DataOut[i].flROUT[105], psUNITS, 0, iMUS, 25, ref sError, ref lngError);   
							arOUT [i].flROUT [106] = (float)CMeasUnitSystem.UnitConversion (						
                                DataOut[i].flROUT[106], psUNITS, 0, iMUS, 5, ref sError, ref lngError); // Pa s -> mPa s
													
							// Volumes and reserve are scalar fields outside flROUT, so they are
							// converted and copied back separately.
							arOUT [i].flShellVolume = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flShellVolume,psUNITS,  0, iMUS, 12, ref sError, ref lngError	); 	// m3 -> Gal
							arOUT [i].flRefReserve = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flRefReserve,psUNITS,   0, iMUS, 12, ref sError, ref lngError	);	// Kg -> Lb
							arOUT [i].flRefVolume = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flRefVolume,psUNITS,    0, iMUS, 12, ref sError, ref lngError	);  	// m3 -> Gal
							// Length and shell diameter use target system 1 instead of iMUS, so
							// they always come out in that system whatever unit the caller chose.
							arOUT [i].flLength = (float)CMeasUnitSystem.UnitConversion (
							    DataOut [i].flLength,psUNITS,       0,  1, 11, ref sError, ref lngError     );  	// m -> m (in)
							arOUT [i].flShellDE = (float)CMeasUnitSystem.UnitConversion (	
                                DataOut[i].flShellDE, psUNITS, 0, 1, 11, ref sError, ref lngError);     // m -> m (in)
                                                                                                        

							// Pass counts, baffles, tube count and the brine and refrigerant codes
							// are copied unchanged, since they carry no unit.
							arOUT [i].flROUT [149] = DataOut [i].flROUT [149];
							arOUT [i].flROUT [150] = DataOut [i].flROUT [150];
							arOUT [i].flROUT [185] = DataOut [i].flROUT [185];
							arOUT [i].flROUT [194] = DataOut [i].flROUT [194];						
							arOUT [i].flROUT [  1] = DataOut [i].flROUT [  1];	
							arOUT [i].flROUT [  2] = DataOut [i].flROUT [  2];	
							arOUT [i].flROUT [  3] = DataOut [i].flROUT [  3];
							
                        
                        }


                        
						//  Aggiorna i messaggi di errore
						
						if (!string.IsNullOrEmpty(DataOut [i].sErrMsg)) {
                            // Sits outside the filter, so error messages of every row are
                            // rewritten, including rows whose values were not converted.
                            GetMsg(ref DataOut[i].sErrMsg, iMUS, MyGlobal.sDecSep,
                                MyGlobal.sDecSepForbid, ref sError, ref lngError);
                        }
								
							
						// Each non-empty message slot of the row is rewritten in place with values
						// converted to iMUS.
						for (j =0; j<DataOut[i].sMSG.Length; j++) {
							if (!string.IsNullOrEmpty(DataOut [i].sMSG[j])) {
								GetMsg(ref DataOut [i].sMSG[j], iMUS, MyGlobal.sDecSep,
								MyGlobal.sDecSepForbid, ref sError, ref lngError);
							}
						}
						
                     }
                }


				//  aggiorna le variabili dell'oggetto originario DataOut

				if (arOUT != null && arOUT.Length > 0 && arOUT[arOUT.Length - 1] != null) {


					// The last element is never null here, because it was assigned in the same
					// step that grew the array, so its flROUT length sets the copy length.
					iLen = arOUT[arOUT.Length - 1].flROUT.Length;
                    for (i = 0; i < arOUT.Length; i++) {
                        // Skips the positions Array.Resize left empty for filtered rows, so their
                        // DataOut values stay in engine units.
                        if (arOUT[i] == null) continue;
                        for (k = 0; k < iLen; k++) {
                            // Overwrites every flROUT index of the kept row, not only the
                            // converted ones.
                            DataOut[i].flROUT[k] = arOUT[i].flROUT[k];
                        }
                        DataOut[i].flLength = arOUT[i].flLength;
                        DataOut[i].flShellVolume = arOUT[i].flShellVolume;
                        DataOut[i].flRefReserve = arOUT[i].flRefReserve;
                        DataOut[i].flRefVolume = arOUT[i].flRefVolume;
                        DataOut[i].flShellDE = arOUT[i].flShellDE;

                    }
                }



            } catch (Exception ex) {
                // An exception partway leaves DataOut unchanged, since the copy-back happens only
                // after the loop finishes.
                sError = CMsgFixed.MsgFixed(ex.Message, "", "", "", SUB_NAME);
                lngError = ex.HResult;
            }


        }

        /// <summary>
		/// Scandisce i dati di input e li converte da unita' correnta a DM
		/// </summary>
        /// <param name="Input"></param>
        public void ConvertSTEvapInput(ref float[] Input, string sMUS, 
		    ref string sError, ref long lngError) {

            float[] fl = new float[0];
            
            
            // Translates the caller's unit name into the outer index of psUNITS.
            int iInUnit = CMeasUnitSystem.GetMUnitsIndex(sMUS, ref sError, ref lngError);
            int i;
            int iMax = Input != null ? Input.Length : 0;
		
            // Stored even when Input is null or empty, and later used by FormatSTEvapOutput as the
            // display unit system.
            MyGlobal.iUNIT = iInUnit;   //  sto fisso le unit in input

		
            if (Input != null && iMax > 0) {
				
				
				// For any unit system other than 1 the full set of inputs is converted into system
				// 0. For system 1 only indices 6 and 55 are converted.
				if (iInUnit != 1) {
                
                    // fl starts as a full copy of Input, so indices not handled below (16, 17, 22,
                    // 24 and any past 65) keep their original values.
                    Array.Resize<float>(ref fl, iMax);
                    Array.Copy(Input, fl, iMax);
        
	                //  0 prt.evap,codice
					//  1-2 bubbT., dew T.

					for (i = 1; i < 2 + 1; i++) {
						fl[i] = Input[i];
					}

					//  3 brine spec.  heat	

					fl [3] = (float)CMeasUnitSystem.UnitConversion (
					    Input [3],psUNITS,iInUnit,0, 3, ref sError, ref lngError);

					//  4 brine thermal cond.

					fl [4] = (float)CMeasUnitSystem.UnitConversion (
					    Input [4],psUNITS,iInUnit,0, 4, ref sError, ref lngError);
                
					//  5 brine dens.

					fl [5] = (float)CMeasUnitSystem.UnitConversion (
					    Input [5],psUNITS,iInUnit,0, 2, ref sError, ref lngError);


					//  6 brine visc.

					fl [6] = (float)CMeasUnitSystem.UnitConversion (
					    Input [6],psUNITS,iInUnit,0, 5, ref sError, ref lngError);

					//  7 brine inlet temp

					fl [7] = (float)CMeasUnitSystem.UnitConversion (
					    Input [7],psUNITS,iInUnit,0, 1, ref sError, ref lngError);

					//  8-9

					for (i = 8; i< 9+1; i++) {
						fl [i] = Input [i];
					}

					//  10 brine dp

					fl [10] = (float)CMeasUnitSystem.UnitConversion (
					    Input [10],psUNITS,iInUnit,0, 5, ref sError, ref lngError);

					//  11 brine flowr

					fl [11] = (float)CMeasUnitSystem.UnitConversion (
					    Input [11],psUNITS,iInUnit,0, 41, ref sError, ref lngError);

					//  12 subcooling a baffle

					fl [12] = (float)CMeasUnitSystem.UnitConversion (
					    Input [12],psUNITS,iInUnit,0, 1, ref sError, ref lngError);

					//  13 super heat

					fl [13] = (float)CMeasUnitSystem.UnitConversion (
					    Input [13],psUNITS,iInUnit,0, 1, ref sError, ref lngError);

					//  14 ref flowr

					fl [14] = (float)CMeasUnitSystem.UnitConversion (
					    Input [14],psUNITS,iInUnit,0, 40, ref sError, ref lngError);

					//  15 oil o.m.f.

					fl [15] = (float)CMeasUnitSystem.UnitConversion (
					    Input [15],psUNITS,iInUnit,0, 22, ref sError, ref lngError);

					//  18 subcooling in recei.

					fl [18] = (float)CMeasUnitSystem.UnitConversion (
					    Input [18],psUNITS,iInUnit,0, 1, ref sError, ref lngError);

					//  19 meteo altitude (m)

					fl [19] = (float)CMeasUnitSystem.UnitConversion (
					    Input [19],psUNITS,iInUnit,0, 0, ref sError, ref lngError);

					//  20 subcooling in cond.

					fl [20] = (float)CMeasUnitSystem.UnitConversion (
					    Input [20],psUNITS,iInUnit,0, 1, ref sError, ref lngError);

					//  21 wind velocity

					fl [21] = (float)CMeasUnitSystem.UnitConversion (
					    Input [21],psUNITS,iInUnit,0, 0, ref sError, ref lngError);



					//  23 oil dens.

					fl [23] = (float)CMeasUnitSystem.UnitConversion (
					    Input [23],psUNITS,iInUnit,0, 22, ref sError, ref lngError);

					// Indices 25 to 51 are copied without conversion.
					for (i = 25; i < 51+1; i++) {
						fl [i]= Input [i];
					}

					//  52 ref inlet pressure

					fl [52] = (float)CMeasUnitSystem.UnitConversion(
					    Input [52],psUNITS,iInUnit,0,30, ref sError, ref lngError);

					//  53 ref. pass drop

					fl [53] = (float)CMeasUnitSystem.UnitConversion (
					    Input [53],psUNITS,iInUnit,0,30, ref sError, ref lngError);

					//  54 ref type
					fl [54] = Input [54];
					
					//  55 mass flowr

					fl [55] = (float)CMeasUnitSystem.UnitConversion (
					    Input [55],psUNITS,iInUnit,0,47, ref sError, ref lngError);

					//  56 ref sel type
					fl [56] = Input [56];
					
					//  57 experimental water temp
					fl [57] = (float)CMeasUnitSystem.UnitConversion (
					    Input [57],psUNITS,iInUnit,0,1, ref sError, ref lngError);

					//  58 flag altezza rispetto rispetto al mare
					fl [58] = Input [58];
					
					//  59 brine pressure

					fl [59] = (float)CMeasUnitSystem.UnitConversion (
					    Input [59],psUNITS,iInUnit,0,0, ref sError, ref lngError);
					
					//  60 ref vapor quality in evap

					fl [60] = (float)CMeasUnitSystem.UnitConversion (
					    Input [60],psUNITS,iInUnit,0,30, ref sError, ref lngError);

					// On this path Input must hold at least 66 values; a shorter array throws
					// IndexOutOfRangeException, which reaches the caller because this method has
					// no try.
					for (i =61; i < 65+1; i++) {
						fl [i] = Input [i];
					}

						
					//  copio nell'array di input

					if (fl != null && fl.Length >0) {
						// Copied back element by element into the caller's array, so the same
						// array instance ends up holding system-0 values.
						for (i=0; i < iMax; i++) {
							Input [i] = fl [i];
						}
					}
					// Returns early so the system-1 branch below is not also applied to already
					// converted values.
					return;
                } else {
	                
	                // Converted in place; this path needs at least 56 input values.
	                Input[6]=(float)CMeasUnitSystem.UnitConversion (Input[6], psUNITS, iInUnit, 0, 5, ref sError, ref lngError);
					Input[55]=(float)CMeasUnitSystem.UnitConversion (Input[55], psUNITS, iInUnit, 0, 47, ref sError, ref lngError);
					
                }
            }
        }


		/// <summary>
		/// Formatta ed internazionalizza la stringa di messaggio di errore e LM 
		/// </summary>
		/// <param name="sMsg"></param>
		private void GetMsg(ref string sMsg, int iUNIT, string sDS, string sDSF,
		    ref string sError, ref long lngError) {

			int												i;
			string											sTotal = "";
			string[]                                        sOrigin = new string[0];
			string[]                                        sN;
			string[]                                        sStr;
			
			
            const string SUB_NAME = "GetMsg";

            // An empty or null message is left as it is.
            if (String.IsNullOrEmpty(sMsg)) return;
			
			try {
				
				// Drops one trailing slash so the split below does not yield a final empty
				// segment: "a/b/" becomes "a/b" and splits into two parts.
				if (sMsg.EndsWith("/")) sMsg = sMsg.Substring(0, sMsg.Length - 1);
				//  Patch speciale: se c'e' un errore vuol dire che sMsg
				//  NON contiene un formato utile ma e' una convenzionale
				//  stringa di errore tipo #51Err0001...
				
				if (lngError < 0) {
					// A negative lngError replaces the message with the current error text and
					// skips the formatting.
					sMsg = sError;
					return;
				}

                // The message is a slash-separated list of parts, and each part is an
                // underscore-separated field list that FormatConvertMsg rebuilds.
                sN = sMsg.Split("/".ToCharArray());

                for (i = 0; i < sN.Length; i++) {
                    sStr = sN[i].Split("_".ToCharArray());
                    Array.Resize<string>(ref sOrigin, i + 1);
                    sOrigin[i] = FormatConvertMsg(sStr, iUNIT, sDS, sDSF, ref sError, ref lngError);
                    // Each rebuilt part gets a "|" suffix, so two parts give "A|B|" with a
                    // trailing bar.
                    sTotal += sOrigin[i] + "|";
                }

				// sMsg is replaced only after every part succeeds. If an exception is thrown, it
				// keeps its trimmed original form.
				sMsg = sTotal;
			}
			catch (Exception ex) {
				// Catches errors from FormatConvertMsg, such as a part with fewer than three
				// fields or a non-numeric fourth field.
				cExceptions.ManageError (SUB_NAME, ex, ref lngError, ref sError);
			}
		}
		
		/// <summary>
		/// Formatta la stringa dei messaggi di warning da convertire in double
		/// esempio:
		/// 7.67_#1Err0022_°C_1_iumdsdf
		
		/// </summary>
		/// <param name="sStr"></param>
        /// <param name="iUNIT"></param>
		/// <returns></returns>
		/// 
        private string FormatConvertMsg(string[] sStr, int iUNIT, string sDS,
                         string sDSF, ref string sError,  ref long lngError) {

			double                                          dbl = 0;
			int												iUM = -1;
			int												i = 0;
			string											sTot = sStr [0];
			string											sTemp = "";

            // The fourth field, when present, picks the quantity index. With fewer than four
            // fields or a negative value it falls back to 18. A non-numeric fourth field makes
            // Convert.ToInt32 throw, which GetMsg catches.
            if (sStr.Length > 3) iUM = Convert.ToInt32 (sStr [3]);
            if (sStr.Length < 4 || iUM < 0) iUM = 18;


            // Only fields 1 and 2 are parsed as numbers and converted. Field 0 is kept verbatim as
            // the head, and fields from 3 on are left out of the result; a list with fewer than
            // three fields throws.
            for (i = 1; i < 2 + 1; i++) {
                Utilities.PassStringToDouble(sStr[i], sDS, sDSF, ref dbl);
                // Converts from system 0 to iUNIT and formats with that entry's sFormat, using the
                // session decimal separators for parsing.
                sTemp = Utilities.DM(CMeasUnitSystem.UnitConversion(dbl, psUNITS,
                   0, iUNIT, iUM, ref sError, ref lngError), psUNITS[iUNIT][iUM].sFormat);
                // Quantity 18, the default, gets no unit label. Any other quantity appends a space
                // and its sLabel.
                if (iUM != 18) {
                    sStr[i] = sTemp + " " + psUNITS[iUNIT][iUM].sLabel;
                }
                else sStr[i] = sTemp;
                sTot += "_" + sStr[i];
            }

            // Example: fields ["A", "x", "y"] with no fourth field give "A_" plus the two
            // converted numbers joined by "_", without labels.
            return sTot;
        }
	#endregion
}
 
}
