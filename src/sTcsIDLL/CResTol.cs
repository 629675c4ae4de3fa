/*
 * Column indexes and min/max bounds for the three filter stages of cDLLUtil.FilterResultList. The
 * defaults are index -1, minimum cDllConsts.flUNDEF and maximum 1e+35.
 */
using clUtilities;
using sTcsIDLL;

namespace sTcsIDLL
{
	public class CResTol
	{
		public int iShDp = -1;
		public float ShDpMin = cDllConsts.flUNDEF;
		public float ShDpMax = 1e+35f;
		public int iTDp = -1;
		public float TDpMin = cDllConsts.flUNDEF;
		public float TDpMax = 1e+35f;
		public int iTSat = -1;
		public float TSatMin = cDllConsts.flUNDEF;
		public float TSatMax = 1e+35f;
	}
}
