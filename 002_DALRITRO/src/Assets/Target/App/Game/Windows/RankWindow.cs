/*
 * Builds a ranking screen with two toggle-switched tabs: a horizontal strip of rank titles and a
 * vertical list of player rows. On initialize it creates one throwaway item of each kind to
 * measure its stride, then wires the toggles and the close button. Showing the window asks
 * RankModule to refresh titles and request rankings. The public methods RefreshDanItemList,
 * AddRankItem and SetSelfRank fill the lists, sizing each scroll content from the measured
 * strides. Every item agent they create is kept in a list so OnFinalize can destroy it.
 */
using UT_Core;
using UnityEngine;
using System.Collections.Generic;
using UT_Data;
using UT_Ani;
using UnityEngine.UI;
using UT_Action;
using Assets.Target.App.Game.Modules;
using UT_Sound;
using UT_Ani.SC.AllActionImpls;
using SC.Network;
using SC.Network.Http;

namespace Assets.Target.App.Game.Windows
{
    public class RankWindow : Window
    {
        #region events
        /// <summary>
        /// Toggle handler for the title tab. args[0] is the title list passed to AttachToggle,
        /// which follows the toggle's state, while the rule text is shown on both on and off
        /// changes.
        /// </summary>
        private void OnSelectDan(Toggle toggle, bool enable, params object[] args)
        {
            GameObject node = args[0] as GameObject;
            node.SetActive(enable);
            ShowNode("client/table/dan/RuleText");
        }

        /// <summary>
        /// Counterpart for the rank tab: it shows or hides the player list with the toggle and
        /// hides the rule text on any change.
        /// </summary>
        private void OnSelectRank(Toggle toggle, bool enable, params object[] args)
        {
            GameObject node = args[0] as GameObject;
            node.SetActive(enable);
            HideNode("client/table/dan/RuleText");
        }

        /// <summary>
        /// Closing works by unregistering RankModule; nothing in this window is torn down directly
        /// here.
        /// </summary>
        private void OnClose(Button button, params object[] args)
        {
            Module.UnRegisterModule<RankModule>();
        }

        #endregion

        #region node creation
        public RankWindow() { }

        private GameObject m_danList;
        private GameObject m_danContent;
        private GameObject m_rankList;
        private GameObject m_rankContent;

        /// <summary>
        /// Horizontal stride of one title item: its width plus the grid's horizontal spacing.
        /// </summary>
        private float m_danWidth;
        /// <summary>
        /// Vertical stride of one player row: its height plus the grid's vertical spacing.
        /// </summary>
        private float m_rankHeight;

        /// <summary>
        /// Agents created by RefreshDanItemList and AddRankItem, kept so OnFinalize can destroy
        /// them.
        /// </summary>
        List<Agent> m_dans = new List<Agent>();
        List<Agent> m_ranks = new List<Agent>();

        RankModule m_mdlRank;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            m_mdlRank = m_module as RankModule;

            m_danList = GetGameObject("client/table/dan/list");
            m_danContent = GetGameObject("client/table/dan/list/Viewport/Content");

            m_rankList = GetGameObject("client/table/rank/list");
            m_rankContent = GetGameObject("client/table/rank/list/Viewport/Content");

            // A visible throwaway title item is created only to read its size and is destroyed
            // right after. Example: width 120 and spacing 10 give a stride of 130.
            var agent = Agent.Create<Agent>(ManifestType.window, 10001, string.Format("dan_temp"), m_danContent, HideRootGameObjectOnCreation: false);
            var rt = agent.GetComponent<RectTransform>();
            m_danWidth = rt.rect.width + m_danContent.GetComponent<GridLayoutGroup>().spacing.x;
            agent.Destroy();

            // Same measurement for player rows: height 80 with spacing 4 gives m_rankHeight 84.
            agent = Agent.Create<Agent>(ManifestType.window, 10002, string.Format("rank_temp"), m_rankContent, HideRootGameObjectOnCreation: false);
            rt = agent.GetComponent<RectTransform>();
            var gridView = m_rankContent.GetComponent<GridLayoutGroup>();
            m_rankHeight = rt.rect.height + gridView.spacing.y;
            agent.Destroy();
            // The list GameObject is passed as the extra argument that the toggle handlers read as
            // args[0].
            AttachToggle("client/table/dan", OnSelectDan, m_danList);
            AttachToggle("client/table/rank", OnSelectRank, m_rankList);
            AttachButton("client/close", OnClose);
        }

        protected override void OnShow()
        {
            // 请求排名
            m_mdlRank.RefreshDanList();
            // Both requests go to the module before base.OnShow runs.
            m_mdlRank.RequestRank();
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        protected override void OnFinalize()
        {
            // Agents are destroyed before base finalization, and both lists are cleared so no
            // destroyed agent stays referenced.
            foreach (Agent agent in m_ranks) { agent.Destroy(); }
            m_ranks.Clear();
            foreach (Agent agent in m_dans) { agent.Destroy(); }
            m_dans.Clear();
            base.OnFinalize();
        }


        #endregion

        #region public methods
        /// <summary>
        /// Creates one title item per non-null entry, in list order, named by the title's nameid.
        /// Titles whose id is at or below the session title's id, or that have no icon, show no
        /// locker; higher titles show the locker and icon images.
        /// </summary>
        public void RefreshDanItemList(List<DTitle> danList)
        {
            int count = danList.Count;
            DTitle currTitle = HttpClient.singleton.Session.title;
            for (int i = 0; i < count; ++i)
            {
                var title = danList[i];
                if (null == title) { continue; }
                var agent = Agent.Create<Agent>(ManifestType.window, 10001, title.nameid, m_danContent, false);
                SetText(agent.gameObject, "score", $"{title.score}+");
                SetImage(agent.gameObject, "item", "texture/rank.assetbundle", title.item);
                if (title.id <= currTitle.id || string.IsNullOrEmpty(title.icon))
                {
                    agent.HideNode("locker");
                }
                else
                {
                    agent.ShowNode("locker");
                    SetImage(agent.gameObject, "locker", "texture/rank.assetbundle", title.locker, false);
                    SetImage(agent.gameObject, "locker/icon", "texture/rank.assetbundle", title.icon, false);
                }
                var nameImage = agent.GetComponent<Image>();
                // The session's own title gets gold (225,185,20) and every other title crimson
                // (197,14,89); each byte is divided by 255 for Unity's 0–1 channels.
                nameImage.color = title != currTitle ? new Color(197f / 255, 14f / 255, 89f / 255) : new Color(225f / 255, 185f / 255, 20f / 255);
                m_dans.Add(agent);
            }
            // Width is m_danWidth times danList.Count, null entries included. With stride 130 and
            // 5 entries the strip is 650 wide.
            RectTransform rt = m_danContent.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_danWidth * count);
        }

        /// <summary>
        /// Adds one player row only once the window is created; before that the call does nothing.
        /// The country text is set and then hidden.
        /// </summary>
        public void AddRankItem(int rank, DTitle title, string country, string nickname, long points, bool owner, bool over = false)
        {
            if (isCreated)
            {
                var agent = Agent.Create<Agent>(ManifestType.window, 10002, nickname, m_rankContent, HideRootGameObjectOnCreation: false);
                SetText(agent.gameObject, "rank", rank.ToString());
                SetText(agent.gameObject, "Name", nickname);
                SetText(agent.gameObject, "Number", points.ToString());
                SetText(agent.gameObject, "country", country);
                agent.HideNode("country");
                if (title != null)
                {
                    SetImage(agent.gameObject, "Image", "texture/rank.assetbundle", title.item);
                }
                // The row's own background image (null path) sets the local player's row apart
                // from the others.
                if (owner)
                {
                    SetImage(agent.gameObject, null, "texture/rank.assetbundle", "integral_own.png");
                }
                else
                {
                    SetImage(agent.gameObject, null, "texture/rank.assetbundle", "integral_other.png");
                }
                Text rankTxt = agent.GetComponent<Text>("rank");
                // Ranks 1 to 3 get yellow text; rank 4 and below get dark red.
                rankTxt.color = rank <= 3 ? new Color(255f / 255, 229f / 255, 82f / 255) : new Color(88f / 255, 0, 36f / 255);

                m_ranks.Add(agent);

                // Height is recomputed only when over is true, from the rows added so far: 50 rows
                // at stride 84 give 4200. Rows added after the last such call fall outside the
                // sized area.
                if (over)
                {
                    RectTransform rt = m_rankContent.GetComponent<RectTransform>();
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_rankHeight * m_ranks.Count);
                }
            }
        }

        /// <summary>
        /// Fills the local player's summary. A negative rank shows as "200+", and a null title
        /// leaves the image unchanged.
        /// </summary>
        public void SetSelfRank(long rank, long points, DTitle title)
        {
            SetText("client/rank/Value", rank >= 0 ? rank.ToString() : "200+");
            SetText("client/record/Value", points.ToString());
            if(title != null)
            {
                SetImage("client/record/Image", "texture/rank.assetbundle", title.item);
            }
        }

        #endregion

    }
}
