// Stand-in for the help-desk product's MqUtilsNET client library (logging and null helpers),
// which no package registry serves. Only the members that Back end calls; each log entry is one
// line on standard output.
using System;
using System.Globalization;

namespace MqUtilsNET
{
    public static class MqEventLog
    {
        public enum EventLogLevel
        {
            Error = 0,
            Info = 1,
            Debug = 2
        }

        public static void LogInformation(string message)
        {
            Write(EventLogLevel.Info.ToString(), message);
        }

        public static void LogInformation(string message, EventLogLevel level)
        {
            Write(level.ToString(), message);
        }

        public static void LogWarning(string message)
        {
            Write("Warning", message);
        }

        public static void LogError(string message)
        {
            Write(EventLogLevel.Error.ToString(), message);
        }

        /// <summary>
        /// A null exception, such as a missing InnerException, writes nothing.
        /// </summary>
        public static void LogError(Exception ex)
        {
            if (ex != null)
            {
                Write(EventLogLevel.Error.ToString(), ex.ToString());
            }
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " [" + level + "] " + message);
        }
    }

    public static class MqCenUtils
    {
        /// <summary>
        /// The value as a whole number; null, empty or non-numeric gives 0.
        /// </summary>
        public static int IfNullL(object value)
        {
            int result;
            return Int32.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// The value as a date; null, empty or not a date gives DateTime.MinValue.
        /// </summary>
        public static DateTime IfNullDate(object value)
        {
            DateTime result;
            return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }
    }
}
