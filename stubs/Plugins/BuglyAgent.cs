// Stands in for the Bugly crash-reporting plug-in (BuglyAgent): it keeps the configuration it is
// given and, once started with an app ID and its exception handler enabled, collects the crash
// reports it would send (logged exceptions at or above the auto-report level). Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public enum LogSeverity
{
    Log,
    LogDebug,
    LogInfo,
    LogWarning,
    LogAssert,
    LogError,
    LogException,
}

public static class BuglyAgent
{
    static bool s_handlerEnabled;
    static readonly List<string> s_reports = new List<string>();

    public static bool DebugMode { get; private set; }
    // Null until InitWithAppId.
    public static string AppId { get; private set; }
    public static LogSeverity AutoReportLogLevel { get; private set; } = LogSeverity.LogError;
    public static string UserId { get; private set; }
    public static bool AutoQuitApplication { get; private set; }
    public static IList<string> Reports { get { return s_reports.AsReadOnly(); } }

    public static void ConfigDebugMode(bool enable) { DebugMode = enable; }
    public static void InitWithAppId(string appId) { AppId = appId; }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { AutoReportLogLevel = level; }
    public static void SetUserId(string userId) { UserId = userId; }
    public static void ConfigAutoQuitApplication(bool autoQuit) { AutoQuitApplication = autoQuit; }

    public static void EnableExceptionHandler()
    {
        if (s_handlerEnabled) return;
        s_handlerEnabled = true;
        Application.logMessageReceived += OnLog;
    }

    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (AppId == null || Severity(type) < AutoReportLogLevel) return;
        s_reports.Add(string.Format("[{0}] user {1}: {2}", type, UserId, condition));
    }

    static LogSeverity Severity(LogType type)
    {
        switch (type)
        {
            case LogType.Exception: return LogSeverity.LogException;
            case LogType.Error: return LogSeverity.LogError;
            case LogType.Assert: return LogSeverity.LogAssert;
            case LogType.Warning: return LogSeverity.LogWarning;
            default: return LogSeverity.Log;
        }
    }
}
