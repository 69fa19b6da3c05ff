/*
 * Removes every whitespace character, e.g. " LF PG " gives "LFPG".
 */
using System.Text.RegularExpressions;

namespace Code.SOLNETIA_Code.FMC.FMC_Code.Core.Generic__FMC_
{
    public static class FMCStringUtility
    {
        public static string CleanString(string s) => Regex.Replace(s, @"\s", "");
    }
}
