/*
 * Keeps an overlay above each rendered character: a name coloured by faction, a low-mana prompt
 * and, for the local player in Sneak, a progress bar. Refresh receives the SyncLogic and walks its
 * rendered roles. It creates an overlay for each new session ID or updates an existing one, then
 * destroys overlays whose IDs were not seen. An overlay's position comes from projecting a point
 * above the role with Camera.main, then mapping it back through the canvas camera at the depth
 * captured in OnInitialize.
 */
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;

namespace chameleon.sync.window
{
    public class SyncLogicHudWindow : Window
    {
        /// <summary>
        /// Holds the child references of one hudbar instance; every child is looked up by path in
        /// the constructor, so a missing child makes construction throw.
        /// </summary>
        public class HudItem
        {
            public HudItem(GameObject gameObject)
            {
                this.GameObject = gameObject;
                this.Txt_title = GameObject.transform.Find("txt_title").GetComponent<Text>();
                this.Bar_hp = GameObject.transform.Find("bar_hp").GetComponent<Image>();
                this.Bar_mp = GameObject.transform.Find("bar_mp").GetComponent<Image>();
                this.Bar_pp = GameObject.transform.Find("bar_pp").GetComponent<Image>();
                this.Txt_hp = GameObject.transform.Find("txt_hp").GetComponent<Text>();
                this.Txt_mp = GameObject.transform.Find("txt_mp").GetComponent<Text>();
                this.Txt_pp = GameObject.transform.Find("txt_pp").GetComponent<Text>();
                this.Go_prompt = GameObject.transform.Find("go_prompt").gameObject;
                this.Go_bag = GameObject.transform.Find("go_bag").gameObject;
                this.Bar_progress = GameObject.transform.Find("go_bag/bar_progress").GetComponent<Image>();
            }

            public GameObject GameObject { get; }
            public Text Txt_title { get; }
            public Image Bar_hp { get; }
            public Image Bar_mp { get; }
            public Image Bar_pp { get; }
            public Text Txt_hp { get; }
            public Text Txt_mp { get; }
            public Text Txt_pp { get; }
            public GameObject Go_prompt { get; }
            public GameObject Go_bag { get; }
            public Image Bar_progress { get; }
        }

        private Canvas m_canvas;
        /// <summary>
        /// Z of the canvas's anchored position, given to every overlay so it lies on the canvas
        /// plane.
        /// </summary>
        private float m_depth = 0f;
        private Camera m_worldCamera;
        /// <summary>
        /// Keyed by session ID; one overlay per character, created on first sight and destroyed
        /// when the character is no longer rendered or on finalize.
        /// </summary>
        private Dictionary<int, HudItem> m_hudDict = new Dictionary<int, HudItem>();
        /// <summary>
        /// The session IDs rendered on the current Refresh, and those of overlays to remove; kept
        /// so a frame allocates neither.
        /// </summary>
        private HashSet<int> m_seenIds = new HashSet<int>();
        private List<int> m_goneIds = new List<int>();
        /// <summary>
        /// Looked up on the first Refresh; while it is null, bag bars keep their prefab colour.
        /// </summary>
        private Assets.Target.App.Game.Modules.PaintManagerModule m_pmm = null;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The canvas on the windows root supplies the camera and the depth used to map screen
            // points back into canvas space.
            m_canvas = Agent.windows.GetComponent<Canvas>((string)null);
            RectTransform rt = m_canvas.GetComponent<RectTransform>();
            m_depth = rt.anchoredPosition3D.z;
            m_worldCamera = m_canvas.worldCamera;
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();

            foreach (KeyValuePair<int, HudItem> kvp in m_hudDict)
            {
                GameObject.Destroy(kvp.Value.GameObject);
            }
            m_hudDict.Clear();
        }

        /// <summary>
        /// Loads the hudbar template, instantiates a copy under this window and registers it by
        /// session ID. The overlay is not positioned or filled here, so it first updates on the
        /// next Refresh. If loading fails nothing is registered, and the next Refresh tries again.
        /// </summary>
        private void CreateHud(int id)
        {
            string name = string.Format("hud_{0}", id);
            Agent go = Agent.Create<Agent>(ManifestType.window, "prefab/common/hudbar", name, null, true, 10, 10.0f);

            if (go == null)
            {
                return;
            }

            GameObject inst = GameObject.Instantiate(go.gameObject);
            go.Destroy();

            // Strips the (Clone) suffix that Instantiate appends.
            inst.name = inst.name.Replace("(Clone)", string.Empty);

            inst.transform.SetParent(this.transform, false);

            HudItem hi = new HudItem(inst);
            m_hudDict.Add(id, hi);
        }

        /// <summary>
        /// Hides the overlay when the point is behind the camera or the owner is dead; otherwise
        /// places it and updates its children.
        /// </summary>
        private void RefreshHud(RenderRole rRole, HudItem item)
        {
            Vector3 pos = rRole.Position;
            float f = 1f;
            // Anchors the overlay one unit above the role's position.
            pos.y = pos.y + f;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);

            Assets.Target.App.Game.Battle.Actors.Component.AbilitySystemComponent asc = null;
            if(rRole.LogicBinding != null)
            {
                asc = rRole.LogicBinding.AbilitySystem;
            }

            if (screenPos.z < 0) // 摄像机背后的目标
            {
                item.GameObject.SetActive(false);
            }
            else if (asc != null && asc.IsOwnerDead)
            {
                item.GameObject.SetActive(false);
            }
            else
            {
                item.GameObject.SetActive(true);

                // Converts the screen point to world space through the canvas camera; z is then
                // replaced with the canvas depth.
                Vector3 vUp = m_worldCamera.ScreenToWorldPoint(screenPos);

                vUp.z = m_depth;

                item.GameObject.transform.position = vUp;

                // 名称、血条等数据刷新
                SetTitle(rRole, item);
                SetHealth(rRole, item);
                SetMana(rRole, item);
                SetPower(rRole, item);

                bool promptEnable = false;
                bool bagEnable = false;
                float bagProgress = 0f;
                if(asc != null)
                {
                    bool isSelf = false;
                    if (rRole.LogicBinding != null)
                    {
                        isSelf = rRole.LogicBinding.Session.HasFlag(PlayerSession.Flag.Self);
                    }
                    // The prompt shows only for the local player while Mana is below
                    // LowManaThreshold. bagProgress is Mana over MaxMana, so 30 of 120 gives 0.25,
                    // and it appears only in Sneak.
                    promptEnable = isSelf && (asc.Properties[PropertyKey.Mana].Value <
                        asc.Properties[PropertyKey.LowManaThreshold].Value);
                    bagEnable = isSelf && asc.States.HasState(DALRITRO.AbilitySystem.States.StateType.Sneak);
                    bagProgress = (float)(asc.Properties[PropertyKey.Mana].Value /
                        asc.Properties[PropertyKey.MaxMana].Value);
                }

                ShowPrompt(rRole, item, promptEnable);
                ShowBag(rRole, item, bagEnable, bagProgress);
            }
        }

        /// <summary>
        /// Works in three passes: mark every rendered ID, collect the unseen ones, then destroy
        /// them. The IDs are collected first because removing from m_hudDict while enumerating it
        /// throws.
        /// </summary>
        public void Refresh(SyncLogic syncLogic)
        {
            if(m_pmm == null)
            {
                m_pmm = Module.FindModule<Assets.Target.App.Game.Modules.PaintManagerModule>();
            }
            m_seenIds.Clear();
            System.Action<RenderRole> act = (RenderRole rRole) =>
            {
                int id = rRole.LogicBinding.Session.ID;
                m_seenIds.Add(id);
                HudItem item;
                if (m_hudDict.TryGetValue(id, out item) == true)
                {
                    RefreshHud(rRole, item);
                }
                else
                {
                    CreateHud(id);
                }
            };
            syncLogic.RenderObjMgr.Foreach(act);

            m_goneIds.Clear();
            foreach (KeyValuePair<int, HudItem> kvp in m_hudDict)
            {
                if (!m_seenIds.Contains(kvp.Key))
                {
                    m_goneIds.Add(kvp.Key);
                }
            }
            foreach (int goneId in m_goneIds)
            {
                GameObject.Destroy(m_hudDict[goneId].GameObject);
                m_hudDict.Remove(goneId);
            }
        }

        private void SetTitle(RenderRole rRole, HudItem item)
        {
            if (rRole == null || item?.Txt_title == null)
            {
                return;
            }

            item.Txt_title.gameObject.SetActive(true);
            item.Txt_title.text = rRole.LogicBinding.Session.DisplayName;
            // Green when this role's faction equals the local role's faction, otherwise red.
            item.Txt_title.color = RenderRole.Self?.LogicBinding.Session.Faction == rRole.LogicBinding.Session.Faction ?
                Color.green : Color.red;
        }

        private void SetHealth(RenderRole rRole, HudItem item)
        {
            if (rRole == null || item?.Bar_hp == null || item.Txt_hp == null)
            {
                return;
            }

            // en is false, so the bar and its text are set inactive; the mana and power setters
            // below do the same.
            bool en = false;

            item.Bar_hp.gameObject.SetActive(en);
            item.Txt_hp.gameObject.SetActive(en);
        }

        private void SetMana(RenderRole rRole, HudItem item)
        {
            if (rRole == null || item?.Bar_mp == null || item.Txt_mp == null)
            {
                return;
            }

            bool en = false;

            item.Bar_mp.gameObject.SetActive(en);
            item.Txt_mp.gameObject.SetActive(en);
        }

        private void SetPower(RenderRole rRole, HudItem item)
        {
            if (rRole == null || item?.Bar_pp == null || item.Txt_pp == null)
            {
                return;
            }

            bool en = false;

            item.Bar_pp.gameObject.SetActive(en);
            item.Txt_pp.gameObject.SetActive(en);
        }

        /// <summary>
        /// The bag bar takes the role's faction paint colour from PaintManagerModule and fills to
        /// the given progress.
        /// </summary>
        private void ShowBag(RenderRole rRole, HudItem item, bool isShow, float progress)
        {
            if (rRole == null || item?.Go_bag == null || item.Bar_progress == null)
            {
                return;
            }

            item.Go_bag.SetActive(isShow);

            if(isShow == true)
            {
                if(m_pmm != null)
                {
                    item.Bar_progress.color = m_pmm.GetColorSchema(rRole.LogicBinding.Session.Faction).Paint;
                }
                item.Bar_progress.fillAmount = progress;
            }
        }

        private void ShowPrompt(RenderRole rRole, HudItem item, bool isShow)
        {
            if (rRole == null || item?.Go_prompt == null)
            {
                return;
            }

            item.Go_prompt.SetActive(isShow);
        }
    }
}
