using System;
using System.Data;
using System.Globalization;
using clDeclare;

namespace clUtilities
{
    public static class Utilities
    {
        public static void InitRoutine(ref string sError, ref long lngError)
        {
            sError = "";
            lngError = 0;
        }

        public static string Chr(int iCode)
        {
            return ((char)iCode).ToString();
        }

        public static int Asc(string sChar)
        {
            return (int)sChar[0];
        }

        /// <summary>
        /// Legge un numero dal testo; il separatore proibito vale come quello decimale.
        /// Un testo che non e' un numero lascia il valore com'era.
        /// </summary>
        public static void PassStringToDouble(string sValue, string sDecSep, string sDecSepForbid, ref double dbValue)
        {
            NumberFormatInfo nfi = new NumberFormatInfo() { NumberDecimalSeparator = sDecSep };
            double dbRead;

            if (string.IsNullOrEmpty(sValue)) return;
            if (double.TryParse(sValue.Replace(sDecSepForbid, sDecSep), NumberStyles.Float, nfi, out dbRead))
                dbValue = dbRead;
        }

        public static void PassStringToFloat(string sValue, string sDecSep, string sDecSepForbid, ref float flValue)
        {
            double dbValue = flValue;
            PassStringToDouble(sValue, sDecSep, sDecSepForbid, ref dbValue);
            flValue = (float)dbValue;
        }

        public static void PassStringToShort(string sValue, string sDecSep, string sDecSepForbid, ref short iValue)
        {
            double dbValue = iValue;
            PassStringToDouble(sValue, sDecSep, sDecSepForbid, ref dbValue);
            iValue = (short)dbValue;
        }

        public static string DM(double dbValue, string sFormat)
        {
            return dbValue.ToString(sFormat, CultureInfo.InvariantCulture);
        }

        public static T Iif<T>(bool boCondition, T TrueValue, T FalseValue)
        {
            return boCondition ? TrueValue : FalseValue;
        }

        public static void InitArrayFl(float[] flArray)
        {
            for (int i = 0; i < flArray.Length; i++)
                flArray[i] = Declare.flUNDEF;
        }

        /// <summary>
        /// Divide una lista "4/6" nei suoi valori
        /// </summary>
        public static void SplitString(ref float[] flValues, string sList, string sDecSep, string sDecSepForbid)
        {
            string[] sWords = sList.Split('/');

            Array.Resize(ref flValues, sWords.Length);
            for (int i = 0; i < sWords.Length; i++)
            {
                flValues[i] = Declare.flUNDEF;
                PassStringToFloat(sWords[i], sDecSep, sDecSepForbid, ref flValues[i]);
            }
        }

        public static void SortArray(float[] flValues, string sOrder)
        {
            Array.Sort(flValues);
            if (sOrder == "DESC")
                Array.Reverse(flValues);
        }

        public static void CheckDataTable(DataTable myDT, string sCode, ref long lngError, ref string sError)
        {
            if (myDT == null || myDT.Rows.Count == 0)
            {
                lngError = 500000L;
                sError = cExceptions.FormatMessage("", sCode, null, null);
            }
        }

        /// <summary>
        /// Tiene le righe in cui la colonna vale sValue
        /// </summary>
        public static void FilterTable(ref DataTable myDT, string sValue, string sColumn, int iFlag)
        {
            DataTable myDTFiltered = myDT.Clone();

            foreach (DataRow myDR in myDT.Rows)
            {
                if (Convert.ToString(myDR[sColumn], CultureInfo.InvariantCulture) == sValue)
                    myDTFiltered.ImportRow(myDR);
            }
            myDT = myDTFiltered;
        }
    }
}
