namespace sTcsIDLL
{
    using clDeclare;
    using CLMeasUnitSystem;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Windows.Forms;

    public class CDLL_DeclVar
    {
        /// <summary>
        /// Static, so every instance and every caller share this one object.
        /// </summary>
        public static cMyGlobals MyGlobal = new cMyGlobals();
        public List<CUnitConversion> psUNITS = new List<CUnitConversion>();
    }
}
