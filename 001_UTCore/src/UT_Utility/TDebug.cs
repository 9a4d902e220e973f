/*
 * Log, LogWarning and LogError all pass their message through one private formatting step before
 * handing it to UnityEngine.Debug at the matching level.
 */
using System;
using UnityEngine;

namespace UT_Utility
{
    /// <summary>
    /// Formatted logging over UnityEngine.Debug; a message without arguments is logged as is.
    /// </summary>
    public static class TDebug
    {
        private static string Format(string format, object[] args)
        {
            // Skipping string.Format here means a message with literal braces, such as "{x}", does
            // not throw a FormatException when no arguments are given.
            if (args == null || args.Length == 0)
                return format;
            return string.Format(format, args);
        }

        public static void Log(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void LogWarning(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public static void LogError(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        /// <summary>
        /// An exception skips Format and goes straight to Unity, which logs it together with its
        /// own stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Debug.LogException(exception);
        }
    }
}
