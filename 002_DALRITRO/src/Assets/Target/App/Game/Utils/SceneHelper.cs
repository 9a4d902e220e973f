using UnityEngine;
using UT_Core;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// Switches parts of the scene on and off: the main camera ("相机" under the scenes root), the
    /// scene light ("灯光"), the minimap camera, the loaded scene objects and the UI canvas. A part
    /// that is not there is left alone. Each call may come every frame.
    /// </summary>
    public static class SceneHelper
    {
        private const string MAIN_CAMERA_NAME = "相机";
        private const string MAIN_LIGHT_NAME = "灯光";
        private const string MINIMAP_CAMERA_NAME = "正交相机小地图";
        private const string BLOCKER_NAME = "blocker";

        public static void SetMainCameraEnable(bool enable)
        {
            setCameraEnable(MAIN_CAMERA_NAME, enable);
        }

        public static void SetMiniMapCameraEnable(bool enable)
        {
            setCameraEnable(MINIMAP_CAMERA_NAME, enable);
        }

        public static void SetMainLightEnable(bool enable)
        {
            GameObject go = GameObject.Find(MAIN_LIGHT_NAME);
            Light light = go != null ? go.GetComponent<Light>() : null;
            if (light != null)
            {
                light.enabled = enable;
            }
        }

        /// <summary>
        /// Shows or hides the loaded scenes: every object under the scenes root but the cameras
        /// and the blocker.
        /// </summary>
        public static void SetSceneStaticItemsEnable(bool enable)
        {
            if (Agent.scenes == null || Agent.scenes.transform == null)
            {
                return;
            }
            Transform root = Agent.scenes.transform;
            for (int i = 0; i < root.childCount; i++)
            {
                GameObject child = root.GetChild(i).gameObject;
                if (child.name == MAIN_CAMERA_NAME || child.name == MINIMAP_CAMERA_NAME || child.name == BLOCKER_NAME)
                {
                    continue;
                }
                if (child.activeSelf != enable)
                {
                    child.SetActive(enable);
                }
            }
        }

        /// <summary>
        /// Shows or hides the window canvas; the IMGUI tool windows stay.
        /// </summary>
        public static void SetWindowEnable(bool enable)
        {
            if (Agent.windows == null || Agent.windows.gameObject == null)
            {
                return;
            }
            Canvas canvas = Agent.windows.gameObject.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.enabled = enable;
            }
        }

        private static void setCameraEnable(string name, bool enable)
        {
            GameObject go = Agent.scenes != null ? Agent.scenes.GetGameObject(name) : null;
            Camera camera = go != null ? go.GetComponent<Camera>() : null;
            if (camera != null)
            {
                camera.enabled = enable;
            }
        }
    }
}
