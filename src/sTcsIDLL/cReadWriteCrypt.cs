/*
 * Reads a text file line by line and XORs each character with the next value of a Random seeded
 * with sPW. Each value lies between 0 and sRF, and the sequence runs on across lines. The results
 * are appended to sArray.
 */
using System;
using System.IO;
using clUtilities;
using clDeclare;
using sTcsIDLL;

namespace sTcsIDLL
{
	class CRWCrpt
	{
		public static void ReadCrptFile(string sFile, string sPW, string sRF, ref string[] sArray, ref string sError, ref long lngError)
		{
			int i;
			int j;
			int jMax = -1;
			string sVal = "";
			string[] sTemp = new[] {""};
			const string SECTION = "ReadCrptFile";

			try {
				Utilities.InitRoutine(ref sError, ref lngError);
				using (var Cr = new StreamReader(sFile)) {
					// The do-while reads at least once, so an empty file yields one empty line.
					do {
						jMax += 1;
						Array.Resize(ref sTemp, jMax + 1);
						sTemp[jMax] = Cr.ReadLine() ?? "";
					} while (!Cr.EndOfStream);
					Cr.Close();
				}
				var r = new Random(int.Parse(sPW));
				int iR = int.Parse(sRF) + 1;
				Array.Resize(ref sArray, sTemp.Length);
				for (j = 0; j <= sArray.Length - 1; j++) {
					for (i = 0; i <= sTemp[j].Length - 1; i++) {
						sVal = sTemp[j].Substring(i, 1);
						sVal = Utilities.Chr(Utilities.Asc(sVal) ^ r.Next(iR));
						sArray[j] += sVal;
					}
				}
			} catch (Exception e) {
				lngError = e.HResult;
				sError = CMsgFixed.MsgFixed(e.Message);
				// A missing file only sets the error values. Other failures, including non-numeric
				// sPW or sRF, are also logged.
				if (e is FileNotFoundException)
					return;
				cGenUtil.WriteToErrLog(SECTION, lngError + ": " + sError);
			}
		}
	}
}
