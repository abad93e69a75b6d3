using System.Collections.Generic;
using System.Reflection;

namespace Terraria
{
    public class SortFields : IComparer<FieldInfo>
    {
        /// <summary>
        /// Culture-invariant comparison by name, so field order does not vary with
        /// the machine's locale.
        /// </summary>
        public int Compare(FieldInfo x, FieldInfo y) 
        {
            return string.Compare(x.Name, y.Name, false, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
