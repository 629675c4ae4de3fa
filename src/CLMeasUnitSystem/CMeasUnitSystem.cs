using System;
using System.Collections.Generic;
using System.IO;
using clDeclare;
using clUtilities;

namespace CLMeasUnitSystem
{
    /// <summary>
    /// One unit of one quantity: its label, its factor to the base unit and its display format.
    /// </summary>
    public class CUnitConversion
    {
        public string sLabel;
        public float flFactor;
        public string sFormat;
    }

    public class CUnitSystems
    {
        public short iFlag;
        public string sName;
    }

    public static class CMeasUnitSystem
    {
        private const int TEMPERATURE = 1;

        /// <summary>
        /// Converte il valore dall'unita' psUNITS[iFrom][iQuantity] a psUNITS[iTo][iQuantity].
        /// flFactor e' l'unita' espressa in quella di base; le temperature in F hanno l'offset di 32.
        /// </summary>
        public static double UnitConversion(double dbValue, List<List<CUnitConversion>> psUNITS, int iFrom, int iTo,
            int iQuantity, ref string sError, ref long lngError)
        {
            const string mySource = "UnitConversion";
            CUnitConversion ucFrom, ucTo;
            double dbBase;

            try
            {
                // Values below half of Declare.flUNDEF are the undefined marker and pass through
                // unconverted.
                if (dbValue < Declare.flUNDEF / 2f) return dbValue;

                // The outer list index is the unit system and the inner one the quantity. An index
                // out of range lands in the catch, and the input value is returned.
                ucFrom = psUNITS[iFrom][iQuantity];
                ucTo = psUNITS[iTo][iQuantity];
                if (iQuantity == TEMPERATURE)
                {
                    // The source offset is removed, the value is scaled to base, then scaled to
                    // the target and the target offset is added. Example: with an F unit of factor
                    // 5/9 and a base unit of factor 1, 212 gives (212 − 32) × 5/9 = 100.
                    dbBase = (dbValue - TemperatureOffset(ucFrom)) * ucFrom.flFactor;
                    return dbBase / ucTo.flFactor + TemperatureOffset(ucTo);
                }
                // Example: 2 in a unit of factor 1000, converted to a unit of factor 1, gives
                // 2000.
                return dbValue * ucFrom.flFactor / ucTo.flFactor;
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
                return dbValue;
            }
        }

        private static double TemperatureOffset(CUnitConversion uc)
        {
            // Only labels ending in "F" get the 32 offset; every other label is converted by
            // scaling alone.
            return uc.sLabel.EndsWith("F") ? 32.0 : 0.0;
        }

        /// <summary>
        /// Indice in psUNITS del sistema di unita' (0 = dll.dat, k = riga k di UnitSystems.dat)
        /// </summary>
        public static int GetMUnitsIndex(string sName, ref string sError, ref long lngError)
        {
            const string mySource = "GetMUnitsIndex";
            string[] sLines;

            try
            {
                // Line k (counted from 0) of UnitSystems.dat maps to index k + 1, because index 0
                // is the dll.dat system.
                sLines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "UnitSystems.dat"));
                for (int i = 0; i < sLines.Length; i++)
                {
                    // The name is the second comma field, compared without regard to case. A line
                    // with no comma throws and ends the search in the catch.
                    if (string.Equals(sLines[i].Split(',')[1], sName, StringComparison.OrdinalIgnoreCase))
                        return i + 1;
                }
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", "E0010", null, null);
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(mySource, ex, ref lngError, ref sError);
            }
            // 0 comes back both for an unknown name (E0010) and for a read failure, so callers
            // fall back to the dll.dat system.
            return 0;
        }
    }
}
