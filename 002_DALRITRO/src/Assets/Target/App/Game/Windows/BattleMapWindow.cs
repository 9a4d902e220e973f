/*
 * Draws the battle minimap: terrain and building images picked by the room's map id, a raw image
 * fed by an orthographic camera placed over the scene, and one icon per role. Init must run after
 * OnInitialize, because it uses the widgets cached there, and before the first OnUpdate, which
 * reads m_syncLogic. Each frame UpdateRoleSpot walks the render roles, creating an icon for a new
 * id or moving an existing one, and uses UseMark as a mark-and-sweep flag. Ids whose role was not
 * visited in that walk are queued, and their icons are destroyed after the walk. OnFinalize
 * destroys the camera and every remaining icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using DALRITRO.Sync.Controllers;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Tools;
using SC.Network;
using UT_Data;

namespace Assets.Target.App.Game.Windows
{
    public class BattleMapWindow : Window
    {
        private const string BUNDLE_NAME = "texture/battlemap.assetbundle";
        /// <summary>
        /// Root of every child widget path; the other paths are built by formatting child names
        /// into UI_PATH + "/{0}".
        /// </summary>
        private const string UI_PATH = "PanelBlocker/img_mask/rt_rotation";

        BattleMapModule m_targetModule;
        Transform m_rt_rotation;
        RawImage m_rimg;
        RectTransform m_roleParent;
        Image m_img_role;
        Agent m_mapCamera;
        /// <summary>
        /// Cached size of the raw image, passed to WorldPos2UIPos to scale world positions into
        /// icon positions.
        /// </summary>
        Vector2 m_rimg_size;

        SyncLogic m_syncLogic;
        /// <summary>
        /// Removal is deferred through this queue because m_roleSpotDict cannot be changed while
        /// UpdateRoleSpot enumerates it.
        /// </summary>
        Queue<int> m_removeQueue = new Queue<int>();
        /// <summary>
        /// Icons keyed by the role's session ID.
        /// </summary>
        Dictionary<int, SpotItem> m_roleSpotDict = new Dictionary<int, SpotItem>();

        public class SpotItem
        {
            public Image Img { get; set; }
            /// <summary>
            /// Set when the role was seen in the current walk and cleared by the sweep, so an icon
            /// survives only while its role keeps appearing.
            /// </summary>
            public bool UseMark { get; set; }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_targetModule = (BattleMapModule)m_module;
            m_rt_rotation = GetGameObject(UI_PATH).transform;

            string _path = UI_PATH + "/{0}";
            m_rimg = this.GetComponent<RawImage>(string.Format(_path, "rimg"));
            m_roleParent = this.GetComponent<RectTransform>(string.Format(_path, "RoleParent"));
            m_img_role = this.GetComponent<Image>(string.Format(_path, "RoleParent/img_role"));
            // The template stays hidden; CreateSpotItem clones it and activates each clone by
            // case.
            m_img_role.gameObject.SetActive(false);
            m_rimg_size = m_rimg.rectTransform.sizeDelta;
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();

            if (m_mapCamera != null)
            {
                m_mapCamera.Destroy();
                m_mapCamera = null;
            }

            m_removeQueue.Clear();
            foreach (KeyValuePair<int, SpotItem> item in m_roleSpotDict)
            {
                Object.Destroy(item.Value.Img.gameObject);
            }
            m_roleSpotDict.Clear();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            UpdateRoleSpot();

            // Runs after UpdateRoleSpot has finished enumerating, so removing from the dictionary
            // is allowed here.
            while (m_removeQueue.Count > 0)
            {
                int nSpotId = m_removeQueue.Dequeue();

                GameObject spotObj = m_roleSpotDict[nSpotId].Img.gameObject;
                Object.Destroy(spotObj);
                m_roleSpotDict.Remove(nSpotId);
            }
        }

        protected override void OnShow()
        {
            base.OnShow();

            if (DebugToggles.SimpleMode)
            {
                // In simple mode the whole window is hidden right after it is shown.
                gameObject.SetActive(false);
            }
        }

        public void Init(SyncLogic syncLogic)
        {
            string _path = UI_PATH + "/{0}";

            int nMapid = BattleRoomAgent.singleton.Config.Mapid;
			DMapInfo dMapInfo = DMapInfo.GetMapInfo(nMapid);
			SetImage(string.Format(_path, "img_terrain"), dMapInfo.miniMapBundleName, dMapInfo.miniMapTerrain, false);
			SetImage(string.Format(_path, "img_build"), dMapInfo.miniMapBundleName, dMapInfo.miniMapBuild, false);

            Camera camera = EnsureGetMapCamera();
            // The camera renders into the raw image's texture; if that texture is not a
            // RenderTexture the cast yields null.
            camera.targetTexture = m_rimg.mainTexture as RenderTexture;

            if (BattleRoomAgent.singleton.PlayerSelf != null)
            {
                if (BattleRoomAgent.singleton.PlayerSelf.getFaction() == Faction.Red)
                {
                    // RoleParent sits under this transform, so the 180 degree turn flips the map
                    // images and the icons together.
                    m_rt_rotation.rotation = Quaternion.Euler(0, 0, 180);
                }
            }

            m_syncLogic = syncLogic;
        }

        Camera EnsureGetMapCamera()
        {
            if (m_mapCamera == null)
            {
                // Created once and then reused on later Init calls until OnFinalize destroys it.
                m_mapCamera = Agent.Create<Agent>(ManifestType.scene, "scenecommon/prefab/battlemapcamera", "正交相机小地图", Agent.scenes.gameObject);

                // Fixed pose with the camera looking straight down on the scene.
                m_mapCamera.transform.position = new Vector3(24.4f, 30f, 42);
                m_mapCamera.transform.rotation = Quaternion.Euler(90, 0, 90);
            }

            Camera camera = m_mapCamera.GetComponent<Camera>(string.Empty);
            return camera;
        }

        void SetUISprite(Image img, string assetName)
        {
            Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, assetName);
            img.sprite = sprite;
        }

        void CreateSpotItem(int id, byte myFaction, byte roleFaction)
        {
            bool bIsTeammate = myFaction == roleFaction;

            // Clones the hidden template; SetParent with false keeps its local layout instead of
            // its world position.
            Image imgItem = Object.Instantiate(m_img_role);
            imgItem.rectTransform.SetParent(m_roleParent, false);

            if (RenderRole.Self.LogicBinding.Session.ID == id)
            {
                imgItem.gameObject.SetActive(true);
                SetUISprite(imgItem, "self");
            }
            else if (bIsTeammate)
            {
                imgItem.gameObject.SetActive(true);
                SetUISprite(imgItem, "teammate");
            }
            else
            {
                // Enemy icons are visible only in debug builds.
                imgItem.gameObject.SetActive(Debug.isDebugBuild);
                SetUISprite(imgItem, "enemy");
            }

            SpotItem item = new SpotItem();
            item.Img = imgItem;
            // Marked on creation, so the sweep in the same frame does not queue it.
            item.UseMark = true;

            // Add throws on a duplicate key; it is only reached after TryGetValue has failed for
            // this id.
            m_roleSpotDict.Add(id, item);
        }

        void UpdateRoleSpot()
        {
            // This early return also skips the sweep, so existing icons stay in place while either
            // player is missing.
            if (BattleRoomAgent.singleton.PlayerSelf == null || RenderRole.Self == null)
                return;

            m_syncLogic.RenderObjMgr.Foreach<RenderRole>((RenderRole rRole) =>
            {
                // Roles whose faction differs from the local role's are skipped and get no icon.
                if (RenderRole.Self.LogicBinding.Session.Faction != rRole.LogicBinding.Session.Faction)
                    return;

                int nId = rRole.LogicBinding.Session.ID;

                SpotItem item;
                if (m_roleSpotDict.TryGetValue(nId, out item))
                {
                    // Height is dropped: a role at (10, 2, 5) maps to (10, 5) in ground
                    // coordinates.
                    Vector2 vPos = new Vector2(rRole.Position.x, rRole.Position.z);
                    item.Img.rectTransform.anchoredPosition = m_targetModule.WorldPos2UIPos(vPos, m_rimg_size);
                    item.UseMark = true;
                }
                else
                {
                    // The new icon keeps the template's position until the next frame's walk
                    // places it.
                    CreateSpotItem(nId, RenderRole.Self.LogicBinding.Session.Faction, rRole.LogicBinding.Session.Faction);
                }
            });

            // Sweep: queue unmarked ids, then clear every mark for the next frame.
            foreach (KeyValuePair<int, SpotItem> item in m_roleSpotDict)
            {
                if (!item.Value.UseMark)
                {
                    m_removeQueue.Enqueue(item.Key);
                }
                item.Value.UseMark = false;
            }
        }
    }
}
