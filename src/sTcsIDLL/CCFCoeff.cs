namespace sTcsIDLL
{
    /// <summary>
    /// Coefficienti di correzione letti da e_distc.dat e e_oilc.dat
    /// </summary>
    public class CCFCoeff
    {
        /// <summary>
        /// Empty rather than null, so the copy loops run zero times when no coefficient file is
        /// read.
        /// </summary>
        public double[] Dist = new double[0];
        public double[] GRef = new double[0];
        public double[] Theo = new double[0];
        public double[] X = new double[0];
    }
}
