// Stands in for the Unity engine API: temporary IMGUI recorder hooks (replaced by the IMGUI stand-in).
namespace UnityEngine
{
    public static class GUIRecord { public static void Begin() {} public static void End() {} }
}
