/*
 * Loads the lightmap textures and per-renderer lightmap placement saved on a prefab instance, then
 * static-batches it. The saved textures replace the scene-wide LightmapSettings.lightmaps, and
 * each child renderer gets its lightmap index and scale-offset from the saved array. Calls after
 * the first full load do nothing and return an empty string; a failure returns the warning text
 * instead.
 */
using UnityEngine;

namespace PrefabLightmap
{
    public class PrefabLightmapData : MonoBehaviour
    {
        [SerializeField]
        private Texture2D[] m_lightmapColorArray;       //光照贴图
        [SerializeField]
        private RendererInfo[] m_rendererInfoArray;     //Renderer的光照信息

        /// <summary>
        /// Set only after a full load; by then StaticBatchingUtility.Combine has merged the meshes,
        /// so a second call is skipped.
        /// </summary>
        bool mLightmapLoaded = false;

        [System.Serializable]
        private struct RendererInfo
        {
            public Renderer renderer;
            public int lightmapIndex;
            public Vector4 lightmapOffsetScale;
        }

        /// <summary>  
        /// 加载Prefab的光照贴图  
        /// </summary>  
        /// <returns>如果出现错误，返出报错信息</returns>  
        public string LoadLightmap()
        {
            if (mLightmapLoaded)
            {
                Debug.Log("LoadingLightMap:ignore when already static batched");
                return string.Empty;
            }

            Debug.Log("LoadingLightMap: begin");

            // 记录和修改光照属性
            if (m_lightmapColorArray == null || m_lightmapColorArray.Length == 0)
            {
                string errorInfo = string.Format("绑定对象<color=red>{0}</color>的光照贴图失败", gameObject.name);
                Debug.LogWarning(errorInfo);
                return errorInfo;
            }

            // 修改光照贴图模式为无方向模式
            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;

            LightmapData[] lightmapDatas = new LightmapData[m_lightmapColorArray.Length];
            for (int i = 0; i < m_lightmapColorArray.Length; i++)
            {
                lightmapDatas[i] = new LightmapData();
                lightmapDatas[i].lightmapColor = m_lightmapColorArray[i];
            }

            // 加载光照贴图
            LightmapSettings.lightmaps = lightmapDatas;

            // 加载Prefab的光照信息
            if (m_rendererInfoArray == null || m_rendererInfoArray.Length == 0)
            {
                // The global lightmaps were already replaced above, so this early return leaves
                // them set while the renderers keep their old placement.
                string errorInfo = string.Format("对象<color=red>{0}</color>的光照信息为空", gameObject.name);
                Debug.LogWarning(errorInfo);
                return errorInfo;
            }

            // Inactive children are included, and renderer i takes entry i of the saved array, so
            // the array must be in the same order and have an entry for every renderer found.
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].lightmapIndex = m_rendererInfoArray[i].lightmapIndex;
                renders[i].lightmapScaleOffset = m_rendererInfoArray[i].lightmapOffsetScale;
            }

            StaticBatchingUtility.Combine(gameObject);

            mLightmapLoaded = true;
            Debug.Log("LoadingLightMap: end");

            return string.Empty;
        }
    }

}
