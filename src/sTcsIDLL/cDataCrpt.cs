using clUtilities;
using System;

namespace sTcsIDLL
{
    class cDataCrpt
    {
        private const int iOff = 5;

        /// <summary>
        /// Reads lines up to a marker line and returns each with every character code raised by
        /// iOff. Failures are reported through sError and lngError instead of thrown.
        /// </summary>
        public static void ReadCrptDataFile(string sFile, ref string[] sArray, ref string sError, ref long lngError)
        {
            bool boExit;
            int i, ii;
            string sCryp = "";
            string[] sDummy = { "" };

            string sSource = "ReadCrptDataFile";

            try
            {
                i = -1;
                boExit = false;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(sFile))
                {
                    do
                    {
                        i++;
                        Array.Resize(ref sDummy, i + 1);
                        sDummy[i] = sr.ReadLine();
                        // Stops at the first line whose first character code plus iOff equals 42.
                        // An empty line, or end of file before that, throws.
                        if (Utilities.Asc(sDummy[i].Substring(0, 1)) + iOff == 42)
                        {
                            boExit = true;
                        }
                    } while (!boExit);
                    sr.Close();
                }

                // Drops the marker line, so only the lines before it are returned.
                Array.Resize(ref sArray, sDummy.Length - 1);
                for (i = 0; i < sArray.Length; i++)
                {
                    for (ii = 0; ii < sDummy[i].Length; ii++)
                    {
                        sCryp = sDummy[i].Substring(ii, 1);
                        // Example: character code 60 becomes 65.
                        sCryp = Utilities.Chr(Utilities.Asc(sCryp) + iOff);
                        sArray[i] += sCryp;
                    }
                }
            }
            catch (Exception ex)
            {
                cExceptions.ManageError(sSource, ex, ref lngError, ref sError);
            }
        }
    }
}
