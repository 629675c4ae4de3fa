namespace sTcsIDLL
{
    public static class cDllConsts
    {
        /// <summary>
        /// Float sentinel for an undefined value; compare against this field, since the double
        /// literal -1E+35 differs from it.
        /// </summary>
        public static float flUNDEF = -1E+35f;
    }
}
