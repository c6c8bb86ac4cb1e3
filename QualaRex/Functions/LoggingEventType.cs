/*
 * Severity levels for General.LogEntry.CreateAsync and Create, with fixed integer values 0 to 5
 * and a Description label on each.
 */
using System.ComponentModel;

namespace QualaRex.Functions
    {
    /// <summary>
    /// General Enum LoggingEventType
    /// </summary>
    public enum LoggingEventType
        {
        [Description("Debug")]
        Debug = 0,

        [Description("Information")]
        Information = 1,

        [Description("Warning")]
        Warning = 2,

        [Description("Error")]
        Error = 3,

        [Description("Fatal")]
        Fatal = 4,

        /// <summary>
        /// The Description label reads Usage Statistic, not the member name User.
        /// </summary>
        [Description("Usage Statistic")]
        User = 5
        }
    }
