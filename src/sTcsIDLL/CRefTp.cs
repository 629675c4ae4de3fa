/*
 * Two field-only classes: CRefTpOut inherits every CRefTpIn field and adds four floats, so one
 * object carries both the inputs and the results.
 */
using clUtilities;
using sTcsIDLL;

namespace sTcsIDLL
{
	public class CRefTpIn
	{
		public string sCfg;
		public long RefCode;
		public float TCbub;
		public float TCdew;
		public float SubC;
		public float TeDew;
		public float Superheat;
	}

	public class CRefTpOut : CRefTpIn
	{
		public float TeStart;
		public float TeMean;
		public float TeBubble;
		public float TcMean;
	}
}
