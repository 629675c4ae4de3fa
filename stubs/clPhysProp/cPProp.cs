// STAND-IN for the maker's refrigerant property library clPhysProp, which cannot be had here.
// A small table of plain constants for the refrigerants of data/r_eva.dat: saturation pressure
// from ln(P) = A - B / T, latent heat falling linearly with the temperature, vapour density from
// the gas law with a fixed compressibility. Good for a plausible rating, not for design.
using System;
using clUtilities;

namespace clPhysProp
{
    /// <summary>
    /// Stato del refrigerante alla temperatura di rugiada, calcolato da cPProp.CalcTPh_E
    /// </summary>
    public class cFluidPP
    {
        public long lngCode;
        public float flPSat;
        public float flLatentHeat;
        public float flRhoVap;
    }

    internal class cRefData
    {
        public int iCode;
        public float flMolarMass;
        public float flGlide;
        public float flA;
        public float flB;
        public float flLatent0;
        public float flCpLiq;
        public float flCpVap;

        public float SatPressure(float flT)
        {
            return (float)Math.Exp(flA - flB / (flT + 273.15f));
        }

        public float LatentHeat(float flT)
        {
            return flLatent0 * (1f - 0.004f * flT);
        }

        public float VapourDensity(float flT)
        {
            return SatPressure(flT) * flMolarMass / (0.9f * 8314.46f * (flT + 273.15f));
        }
    }

    public class cPProp
    {
        private static readonly cRefData[] Refrigerants = new cRefData[]
        {
            new cRefData { iCode = 23, flMolarMass = 102.03f, flGlide = 0f, flA = 22.332f, flB = 2661.5f, flLatent0 = 198600f, flCpLiq = 1340f, flCpVap = 900f },
            new cRefData { iCode = 36, flMolarMass = 86.2f, flGlide = 5f, flA = 22.700f, flB = 2645f, flLatent0 = 215000f, flCpLiq = 1400f, flCpVap = 950f },
            new cRefData { iCode = 48, flMolarMass = 17.03f, flGlide = 0f, flA = 23.051f, flB = 2754f, flLatent0 = 1262000f, flCpLiq = 4600f, flCpVap = 2700f },
            new cRefData { iCode = 52, flMolarMass = 44.1f, flGlide = 0f, flA = 21.372f, flB = 2268f, flLatent0 = 375000f, flCpLiq = 2450f, flCpVap = 1750f }
        };

        internal static cRefData FindRefrigerant(long lngCode)
        {
            return Array.Find(Refrigerants, rd => rd.iCode == lngCode);
        }

        /// <summary>
        /// Pressione di saturazione, calore latente e densita' del vapore alla temperatura flTDew
        /// </summary>
        public void CalcTPh_E(double flTDew, double flSuperheat, double flTCbub, double flSubcooling, double flPr, double flPrPsi,
            double flHiVapor, cFluidPP flpp, ref long lngError, ref string sError, int iUnit)
        {
            cRefData rd = FindRefrigerant(flpp.lngCode);

            if (rd == null)
            {
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0003", null, null);
                return;
            }
            flpp.flPSat = rd.SatPressure((float)flTDew);
            flpp.flLatentHeat = rd.LatentHeat((float)flTDew);
            flpp.flRhoVap = rd.VapourDensity((float)flTDew);
        }
    }
}
