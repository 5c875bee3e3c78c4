using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Cysaren.Shell
{
    /// <summary>
    /// Gives access to one item of the shell namespace and to the helpers that work on it.
    /// </summary>
    public class ShellBrowser
    {
        /// <summary>
        /// Turns a wildcard filter such as "*.txt;*.md" into an anchored regular expression that ignores case.
        /// Returns null, which matches everything, for null, an empty filter or "*".
        /// </summary>
        public static Regex Filter2Regex(string p_Filter)
        {
            return Filter2Regex(p_Filter, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Turns a wildcard filter such as "*.txt;*.md" into an anchored regular expression with the given options.
        /// Returns null, which matches everything, for null, an empty filter or "*".
        /// </summary>
        public static Regex Filter2Regex(string p_Filter, RegexOptions p_Options)
        {
            if (string.IsNullOrEmpty(p_Filter))
                return null;

            var patterns = new List<string>();
            foreach (string part in p_Filter.Split(';'))
            {
                string pattern = part.Trim();
                if (pattern.Length == 0)
                    continue;
                if (pattern == "*")
                    return null;
                patterns.Add(Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", "."));
            }
            if (patterns.Count == 0)
                return null;

            return new Regex("^(?:" + string.Join("|", patterns) + ")$", p_Options);
        }
    }
}
