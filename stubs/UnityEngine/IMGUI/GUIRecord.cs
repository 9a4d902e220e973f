// Stands in for the Unity engine API: temporary IMGUI recorder hooks and text enums (replaced by the IMGUI stand-in).
namespace UnityEngine
{
    public static class GUIRecord { public static void Begin() {} public static void End() {} }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
