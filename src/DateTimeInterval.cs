using System;

namespace Cysaren.Shell
{
    /// <summary>
    /// An interval of time that includes both of its ends.
    /// </summary>
    public class DateTimeInterval
    {
        private readonly DateTime m_From;
        private readonly DateTime m_To;

        /// <summary>Creates the interval from p_From to p_To.</summary>
        public DateTimeInterval(DateTime p_From, DateTime p_To)
        {
            m_From = p_From;
            m_To = p_To;
        }

        /// <summary>True if p_Time lies within the interval, its ends included.</summary>
        public bool IsInInterval(DateTime p_Time)
        {
            return p_Time >= m_From && p_Time <= m_To;
        }
    }
}
