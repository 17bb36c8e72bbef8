/*
 * String dictionary of header names to values, optionally seeded from another dictionary.
 */
using System.Collections.Generic;

namespace JalleVia.HttpConnect
{
    public class Headers : Dictionary<string, string>
    {
        public Headers()
        {
        }

        public Headers(IDictionary<string, string> dictionary) : base(dictionary)
        {
        }
    }
}
