using System;
using System.Diagnostics;

namespace JalleVia.Utilities
{
    /// <summary>
    /// Small shared helpers of the views.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Writes an exception that a view caught and lets pass to the debug output.
        /// </summary>
        public static void DebugErr(Exception exception)
        {
            Debug.WriteLine(exception);
        }
    }
}
