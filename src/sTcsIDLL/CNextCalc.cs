namespace sTcsIDLL
{
    using System.Data.SqlClient;
    using System.Windows.Forms;

    /// <summary>
    /// Every flag starts true, so a new instance has all of them set until code clears one.
    /// </summary>
    internal class CNextCalc
    {
        public bool Distr = true;
        public bool ShellDpMax = true;
        public bool ShellDpMin = true;
        public bool NozzleShell = true;
        public bool ConTubOut = true;
        public bool TeMAX = true;
        public bool TeMIN = true;
        public bool DpRefMAX = true;
        public bool DpRefMIN = true;
        public bool shVFRMax = true;
        public bool tVMax = true;
        public bool tVMin = true;
    }
}
