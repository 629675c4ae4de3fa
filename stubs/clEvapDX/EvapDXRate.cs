// STAND-IN for the maker's thermal rating engine clEvapDX.EvapDXRate, which cannot be had here.
// A plain model computed from its inputs: brine heat balance, refrigerant enthalpy balance, the
// glide of a zeotropic blend, and a rating with a constant heat-transfer coefficient corrected by
// the factors and fouling resistances that CEvap passes. Every input check stays with CEvap.
using System;
using System.IO;
using clDeclare;
using clPhysProp;
using clUtilities;

namespace clEvapDX
{
    internal class cBrineData
    {
        public int iCode;
        public float flCp0, flCpSlope;
        public float flRho0, flRhoSlope;
        public float flK0, flKSlope;
        public float flMu0, flMuSlope;
        public float flFreezeSlope;
    }

    public class EvapDXRate
    {
        private const int USER_FLUID = 9999;
        private const float U_CLEAN = 1500f;

        private static string sWorkingFolder = "";

        private static readonly cBrineData[] Brines = new cBrineData[]
        {
            new cBrineData { iCode = 1, flCp0 = 4200f, flRho0 = 1000f, flK0 = 0.57f, flMu0 = 0.0015f },
            new cBrineData { iCode = 2, flCp0 = 4200f, flCpSlope = -17f, flRho0 = 1000f, flRhoSlope = 1.5f, flK0 = 0.57f,
                flKSlope = -0.0045f, flMu0 = 0.0015f, flMuSlope = 0.05f, flFreezeSlope = -0.52f },
            new cBrineData { iCode = 3, flCp0 = 4200f, flCpSlope = -12f, flRho0 = 1000f, flRhoSlope = 1.0f, flK0 = 0.57f,
                flKSlope = -0.005f, flMu0 = 0.0015f, flMuSlope = 0.1f, flFreezeSlope = -0.45f }
        };

        private cBrineData Brine;
        private float flBrineConc;
        private cRefData Refrigerant;

        public void SetPPLWF(string sFolder, ref long lngError, ref string sError, string sDrive = "")
        {
            if (!Directory.Exists(sFolder))
            {
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0009", null, null);
                return;
            }
            sWorkingFolder = sFolder;
        }

        /// <summary>
        /// iUnit 1: brine (flValue = concentrazione); iUnit 2: refrigerante
        /// </summary>
        public void SetFluid(int iCode, float flValue, short iUnit, ref long lngError, ref string sError)
        {
            if (iUnit == 1)
            {
                Brine = Array.Find(Brines, bd => bd.iCode == iCode);
                flBrineConc = flValue;
                if (Brine != null) return;
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0004", null, null);
                return;
            }
            Refrigerant = cPProp.FindRefrigerant(iCode);
            if (Refrigerant != null) return;
            lngError = 500000L;
            sError = cExceptions.FormatMessage("", "E0003", null, null);
        }

        /// <summary>
        /// Bilancio del brine Q = portata (m3/h) * densita' * cp * (Tin - Tout), risolto per
        /// capacita' (4), temperatura d'ingresso (1), d'uscita (2) o portata (3)
        /// </summary>
        public double BalanceSingPh(int iTyp, float flRho, float flCp, int iCode, float flTIn, float flTOut, float flFlow, float flQ,
            short iUnit, bool boEvap, ref long lngError, ref string sError)
        {
            float[] flProps = BrineProps(iCode, flCp, 0f, flRho, 0f);
            double dbRhoCp = flProps[0] * flProps[2] / 3600.0;

            switch (iTyp)
            {
                case 1:
                    return flTOut + flQ / (flFlow * dbRhoCp);
                case 2:
                    return flTIn - flQ / (flFlow * dbRhoCp);
                case 3:
                    return flQ / ((flTIn - flTOut) * dbRhoCp);
                default:
                    return flFlow * dbRhoCp * (flTIn - flTOut);
            }
        }

        /// <summary>
        /// Capacita' del refrigerante: portata massica * (h uscita - h ingresso)
        /// </summary>
        public double BalanceTwoPh(float flMassFlow, float flTDew, float flSuperheat, float flTCbub, float flSubcooling,
            ref long lngError, ref string sError)
        {
            float flQuality = InletQuality(flTDew, flTCbub - flSubcooling);
            return flMassFlow * (Refrigerant.LatentHeat(flTDew) * (1f - flQuality) + Refrigerant.flCpVap * flSuperheat);
        }

        /// <summary>
        /// boTeStart false: la temperatura di bolla o di rugiada del condensatore che manca, dall'altra e dal glide.
        /// boTeStart true: temperatura d'inizio evaporazione dopo l'espansione da TCbub - sottoraffreddamento, e la media.
        /// </summary>
        public void CalculateMeanRefTemperature(bool boTeStart, ref float flTDew, ref float flTMean, ref float flTStart,
            ref long lngError, ref string sError, ref float flTCbub, float flSubcooling)
        {
            if (!boTeStart)
            {
                if (flTCbub < -275f)
                    flTCbub = flTDew - Refrigerant.flGlide;
                else if (flTDew < -275f)
                    flTDew = flTCbub + Refrigerant.flGlide;
                return;
            }
            flTStart = flTDew - Refrigerant.flGlide * (1f - InletQuality(flTDew, flTCbub - flSubcooling));
            flTMean = 0.5f * (flTStart + flTDew);
        }

        /// <summary>
        /// Titolo del vapore dopo l'espansione isoentalpica del liquido a flTLiquid
        /// </summary>
        private float InletQuality(float flTDew, float flTLiquid)
        {
            float flQuality = Refrigerant.flCpLiq * (flTLiquid - (flTDew - Refrigerant.flGlide)) / Refrigerant.LatentHeat(flTDew);
            return Math.Max(0f, Math.Min(1f, flQuality));
        }

        /// <summary>
        /// cp, conducibilita', densita', viscosita' e temperatura di congelamento del brine
        /// (per il fluido utente quelle passate)
        /// </summary>
        private float[] BrineProps(int iCode, float flCp, float flK, float flRho, float flMu)
        {
            if (iCode == USER_FLUID)
                return new float[] { flCp, flK, flRho, flMu, Declare.flUNDEF };
            return new float[] { Brine.flCp0 + Brine.flCpSlope * flBrineConc, Brine.flK0 + Brine.flKSlope * flBrineConc,
                Brine.flRho0 + Brine.flRhoSlope * flBrineConc, Brine.flMu0 * (1f + Brine.flMuSlope * flBrineConc),
                Brine.flFreezeSlope * flBrineConc };
        }

        /// <summary>
        /// Rating di un modello SQD: refrigerante nei tubi, brine nel mantello
        /// </summary>
        public void MakeSQDRating(float[] flIN, float[] flCHK, float[] flOUT, cFluidPP flpp, ref long lErr, ref string sMessage)
        {
            float[] flBrine = BrineProps((int)flIN[1], flIN[3], flIN[4], flIN[5], flIN[6]);
            float flQ = flIN[11], flTIn = flIN[12], flTOut = flIN[13], flFlow = flIN[14];
            float flTDewReq = flIN[18], flSuperheat = flIN[19], flTLiquid = flIN[20] - flIN[21];
            float flTubes = flIN[99], flDOut = flIN[56], flDIn = flIN[68], flLength = flIN[54], flDShell = flIN[46];
            float flBaffles = flIN[87], flRefPasses = flIN[44];
            float flArea, flU, flLMTD, flExp, flTMean, flTDew, flQuality, flQNom, flMassFlow, flMassFlux, flVelocity;
            float flVolFlow, flVShell, flRe, flFriction, flVNozzle, flDpShell, flDpTubes, flDpDist, flCircuitFlow;

            //  area, coefficiente globale e temperatura di rugiada raggiunta
            flArea = flTubes * (float)Math.PI * flDOut * flLength;
            flU = 1f / (1f / (U_CLEAN * flIN[111]) + flIN[15] + flIN[23]);
            flLMTD = flQ / (flU * flArea);
            flExp = (float)Math.Exp((flTIn - flTOut) / flLMTD);
            flTMean = (flExp * flTOut - flTIn) / (flExp - 1f);
            flQuality = InletQuality(flTDewReq, flTLiquid);
            flTDew = flTMean + 0.5f * Refrigerant.flGlide * (1f - flQuality);

            if (flTDew >= flTIn)
            {
                lErr = 500000L;
                sMessage = cExceptions.FormatMessage(sMessage, "E0801", flTDew, flTIn, 1);
                flOUT[73] = Declare.flUNDEF;
                flOUT[74] = Declare.flUNDEF;
                flOUT[226] = Declare.flUNDEF;
                return;
            }

            //  capacita' alla temperatura di rugiada richiesta e margine
            flTMean = flTDewReq - 0.5f * Refrigerant.flGlide * (1f - flQuality);
            flQNom = flTOut - flTMean > 0f ? flU * flArea * (flTIn - flTOut) /
                (float)Math.Log((flTIn - flTMean) / (flTOut - flTMean)) : 0f;

            //  lato tubi (refrigerante)
            flMassFlow = flQ / (flpp.flLatentHeat * (1f - flQuality) + Refrigerant.flCpVap * flSuperheat);
            flMassFlux = flMassFlow / (flTubes / flRefPasses * (float)Math.PI * flDIn * flDIn / 4f);
            flVelocity = flMassFlux / flpp.flRhoVap;
            flDpTubes = 0.1f * flRefPasses * flLength / flDIn * flMassFlux * flVelocity / 2f * flIN[112];
            flCircuitFlow = flMassFlow / flIN[125];
            flDpDist = flIN[113] + flIN[114] * flCircuitFlow + flIN[115] * flCircuitFlow * flCircuitFlow;

            //  lato mantello (brine)
            flVolFlow = flFlow / 3600f;
            flVShell = flVolFlow / (flDShell * flLength / (flBaffles + 1f) * (1f - flDOut / flIN[48]));
            flRe = flBrine[2] * flVShell * flDOut / flBrine[3];
            flFriction = 1.2f * (float)Math.Pow(flRe, -0.2);
            flVNozzle = flVolFlow / ((float)Math.PI * flIN[39] * flIN[39] / 4f);
            flDpShell = (4f * flFriction * (flBaffles + 1f) * flDShell / flDOut) * flBrine[2] * flVShell * flVShell / 2f
                + 3f * flBrine[2] * flVNozzle * flVNozzle / 2f;

            flOUT[1] = flIN[1];
            flOUT[2] = flIN[2];
            flOUT[3] = flIN[8];
            flOUT[4] = flQNom;
            flOUT[5] = flFlow;
            flOUT[6] = flTIn;
            flOUT[8] = flSuperheat;
            flOUT[9] = flIN[20];
            flOUT[10] = flIN[21];
            flOUT[12] = flIN[15];
            flOUT[13] = flIN[23];
            flOUT[22] = flTOut;
            flOUT[23] = 0.5f * (flTIn + flTOut);
            flOUT[28] = flVShell;
            flOUT[29] = flRe;
            flOUT[32] = flVNozzle;
            flOUT[45] = flDpShell;
            flOUT[50] = flVelocity * (flTDew + flSuperheat + 273.15f) / (flTDew + 273.15f);
            flOUT[57] = flDpTubes;
            flOUT[58] = flVelocity;
            flOUT[59] = flDpDist;
            flOUT[60] = flQuality;
            flOUT[64] = flDpTubes + flDpDist;
            flOUT[72] = flQuality;
            flOUT[73] = flTDew - Refrigerant.flGlide * (1f - flQuality);
            flOUT[74] = flTDew;
            flOUT[75] = flQ;
            flOUT[77] = flLMTD;
            flOUT[81] = flTDew + flSuperheat;
            flOUT[84] = flpp.flPSat;
            flOUT[88] = flBrine[0];
            flOUT[89] = flBrine[1];
            flOUT[90] = flBrine[2];
            flOUT[91] = flBrine[3];
            flOUT[92] = flMassFlow;
            flOUT[94] = flMassFlux;
            flOUT[99] = flQ / flArea;
            flOUT[100] = flCircuitFlow;
            flOUT[108] = flCHK[23] < 1E+30f ? flFlow * (float)Math.Pow(flCHK[23] / flDpShell, 1.0 / 1.8) : 0f;
            flOUT[111] = flOUT[73];
            flOUT[149] = flRefPasses;
            flOUT[150] = flIN[45];
            flOUT[185] = flBaffles;
            flOUT[194] = flTubes;
            flOUT[221] = flArea;
            flOUT[223] = flBrine[4];
            flOUT[226] = (flQNom / flQ - 1f) * 100f;
            flOUT[228] = flIN[171];
            flOUT[229] = flTDewReq;
            flOUT[230] = flFlow * (float)Math.Pow(Math.Max(flCHK[25], 0f) / flDpShell, 1.0 / 1.8);
            flOUT[232] = flU;
            flOUT[234] = flTLiquid;

            if (flVelocity > flCHK[7])
                sMessage = cExceptions.FormatMessage(sMessage, "W5535", flVelocity, flCHK[7], 16);
            if (flDpShell > flCHK[23])
                sMessage = cExceptions.FormatMessage(sMessage, "W5901", flDpShell, flCHK[23], 30);
            if (flDpShell < flCHK[25])
                sMessage = cExceptions.FormatMessage(sMessage, "W5902", flDpShell, flCHK[25], 30);
        }
    }
}
