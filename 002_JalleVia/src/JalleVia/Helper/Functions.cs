using System.Collections.Generic;

namespace JalleVia.Helper
{
    /// <summary>
    /// The app's additional functions' settings, "Y" or "N" by AdditionalFunDefined name.
    /// Nothing fills them from a server, so they ship here: charts are allowed.
    /// </summary>
    public static class Functions
    {
        public static Dictionary<string, string> Additional_Functions = new Dictionary<string, string>
        {
            { AdditionalFunDefined.MobileChartAllowed.ToString(), "Y" }
        };
    }

    public enum AdditionalFunDefined
    {
        MobileChartAllowed
    }
}
