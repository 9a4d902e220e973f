/*
 * Fetches the ranking list over HTTP and fills RankWindow with it, mapping each player's points to
 * a title from the DTitle config table. OnLoad caches the window and the table, which the response
 * handler, RefreshDanList and GetTitle all rely on. RequestRank sends command "gr" with the
 * session user id, and OnRankResponse handles the reply.
 */
using System.Collections.Generic;
using Assets.Target.App.Game.Windows;
using SFSLitJson;
using DALRITRO.Basic.Json;
using SC.Network;
using SC.Network.Http;
using UT_Core;
using UT_Core.Entities;
using UT_Data;

using UT_Utility;

namespace Assets.Target.App.Game.Modules
{
    [WindowAttribute(typeof(RankWindow), true)]
    public class RankModule : Module
    {
        private RankWindow m_wndRank;

        /// <summary>
        /// 称号列表
        /// </summary>
        private List<DTitle> m_danList;

        protected override void OnLoad()
        {
            m_wndRank = m_window as RankWindow;
            m_danList = UT_Config.Data.GetAll<DTitle>();
            base.OnLoad();
        }

        protected override void OnUnload()
        {
            base.OnUnload();
        }

        public void RequestRank()
        {
            var command = new HttpCommand();
            command.Name = "gr";
            command.Params["uid"] = Singleton<HttpClient>.singleton.Session.UserId;
            command.OnResponse = OnRankResponse;
            Singleton<HttpClient>.singleton.SendCommand(command);
        }

        protected void OnRankResponse(HttpResponse response)
        {
            if (response.IsHttpError)
            {
                TDebug.LogError("排行榜获取失败:{0}", Singleton<HttpClient>.singleton.Session.UserId);
                Alert("obtain ranking list failed", "Failed");
                return;
            }

            var selfPoints = Singleton<HttpClient>.singleton.Session.Points;
            var selfId = Singleton<HttpClient>.singleton.Session.UserId;

            var list = response.Data["list"];
            int count = list.Count;
            // Ranks are 1-based. The row whose uid matches the session user id is flagged as self,
            // and the final row as last. The self rank comes from the response's "self" field,
            // while points and title come from the local session.
            for (int i = 1; i <= count; i++)
            {
                var entry = list[i - 1];
                var uId = entry["uid"].ValueAsLong();
                var country = entry["country"].ValueAsString();
                var nickname = entry["nickname"].ValueAsString();
                var points = entry["points"].ValueAsLong();
                var title = GetTitle(points);
                m_wndRank.AddRankItem(i, title, country, nickname, points, selfId == uId, i == count);
            }

            var self = response.Data["self"];
            m_wndRank.SetSelfRank(self.ValueAsLong(), selfPoints, Singleton<HttpClient>.singleton.Session.title);
        }

        public void RefreshDanList()
        {
            m_wndRank.RefreshDanItemList(m_danList);
        }

        private void Alert(string content, string option)
        {
            var alert = FindModule<AlertModule>();
            if (alert != null)
            {
                alert.SetButtonText(AlertModule.AlertButton.Positive, option);
                alert.ShowAlert(content, null);
            }
        }

        /// <summary>
        /// Takes the first table entry unconditionally, then moves to any entry whose score is
        /// below points and above the current pick (&amp;&amp; binds tighter than ||). Example with
        /// scores 0, 100, 300 in that order and points 150: picks 0, then 100, and skips 300.
        /// Points equal to a score do not reach it. If no score is below points, the first entry is
        /// kept; an empty table gives null.
        /// </summary>
        internal DTitle GetTitle(long points)
        {
            DTitle title = null;
            int ranksCount = m_danList.Count;
            for (int i = 0; i < ranksCount; i++)
            {
                DTitle dan = m_danList[i];
                if (title == null || points > dan.score && title.score < dan.score)
                {
                    title = dan;
                }
            }
            return title;
        }
    }
}
