using clUtilities;
using sTcsIDLL;

namespace sTcsIDLL
{
	public class CResTol
	{
		public int iShDp = -1;
		public float ShDpMin = -1e+35f;
		public float ShDpMax = 1e+35f;
		public int iTDp = -1;
		public float TDpMin = -1e+35f;
		public float TDpMax = 1e+35f;
		public int iTSat = -1;
		public float TSatMin = -1e+35f;
		public float TSatMax = 1e+35f;
	}
}
