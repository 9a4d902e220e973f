// Stands in for behaviac's global settings. This runtime keeps no trace log and opens no socket
// to the designer, so the switches are only kept for the callers that turn them off.
namespace behaviac
{
    public static class Config
    {
        public static bool IsLogging = false;
        public static bool IsLoggingFlush = false;
        public static bool IsSocketing = false;
    }
}
