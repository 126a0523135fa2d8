using System.Collections.Generic;
using System.Linq;

namespace AppHelper
{
    /// <summary>Builds the texts the pages show from lists of words.</summary>
    public static class StringHelper
    {
        /// <summary>
        /// The items of list joined by separator; when list has none, those of fallback (e.g. the
        /// texts of the current language, else the plain ones).
        /// </summary>
        public static string GetListString(string separator, IEnumerable<string> list, IEnumerable<string> fallback)
        {
            IEnumerable<string> items = list != null && list.Any() ? list : fallback ?? Enumerable.Empty<string>();
            return string.Join(separator, items);
        }
    }
}
