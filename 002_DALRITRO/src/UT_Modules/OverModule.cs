/*
 * Handles the end of a battle for OverWindow. Init stores the SyncLogic, and RecordRoleData
 * snapshots each LogicRole's session details; both must run before SetBattleResult, whose second
 * stage builds rows from that snapshot. CalculateBattleResult turns local paint shares from
 * PaintManagerModule into percentages, passes them to RequestHelper.ReportBattle and hands them to
 * a callback. SetBattleResult orders the server's red and blue results as own and other side,
 * picks the winner and its music, then fills stage one with scores and colors and stage two with
 * per-role stats.
 */
using System;
using System.Collections.Generic;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;
using DALRITRO.AbilitySystem.Properties;
using SC.Network;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UnityEngine;
using UT_Core;
using UT_Core.Entities;
using UT_Utility;
using UT_Windows;

namespace UT_Modules
{
    [WindowAttribute(typeof(OverWindow), true)]
    public class OverModule : Module
    {
        OverWindow m_OverWindow;

        SyncLogic m_syncLogic;

        /// <summary>
        /// 本方胜利
        /// </summary>
        public bool IsWinner { get; private set; }

        List<RoleData> m_RoleDataList = new List<RoleData>();

        protected override void OnLoad()
        {
            base.OnLoad();

            m_OverWindow = m_window as OverWindow;
        }

        public void Init(SyncLogic syncLogic)
        {
            m_syncLogic = syncLogic;
        }

        /// <summary>
        /// 退出战斗
        /// </summary>
        public void QuitBattle()
        {
            BattleControllerModule m = FindModule<BattleControllerModule>();
            m.QuitBattle(true);
        }

        /// <summary>
        /// 快速教程
        /// </summary>
        public void TutorialBattle()
        {
            var m = FindModule<TutorialModule>();
            m.StartTutorialBattle();
        }

        public void RecordRoleData()
        {
            m_RoleDataList.Clear();

            // Clears first, so repeated calls keep one entry per role. Only session fields are
            // copied here; stats are added later in UpdateStage2.
            m_syncLogic.LogicObjMgr.Foreach<LogicRole>(lRole =>
            {
                var data = new RoleData { Id = lRole.Session.ID, Faction = (Faction)lRole.Session.Faction, DisplayName = lRole.Session.DisplayName, Profession = lRole.Session.Profession };
                m_RoleDataList.Add(data);
            });
        }

        public void ShowWindow()
        {
            m_OverWindow.Show();
        }

        public void CalculateBattleResult(Action<float, float> onResult)
        {
            var paintManagerModule = FindModule<PaintManagerModule>();
            if (paintManagerModule == null)
            {
                TDebug.LogError("Cannot find Paint manager");
                return;
            }

            // redPer receives the local player's side and bluePer the opposing side from
            // GetBattleResult.
            float redPer, bluePer, total;
            if (paintManagerModule.GetBattleResult(out redPer, out bluePer, out total))
            {
                TDebug.Log("比赛结果本地原始 myside = {0}/{2}  otherside = {1}/{2}", redPer, bluePer, total);
                float myside = 0, otherside = 0;

                // Converts to the own side's share rounded to two decimals, with the other side as
                // the remainder to 100. Example: 300 and 200 give 0.6 * 10000 = 6000, so 60 and
                // 40; 1 and 2 give 3333.33, rounded to 3333, so 33.33 and 66.67. When both are
                // zero, both stay 0 and are still reported.
                if (redPer + bluePer != 0)
                {
                    myside = Mathf.RoundToInt((redPer / (redPer + bluePer)) * 100 * 100) * 0.01f;
                    otherside = 100 - myside;
                }

                TDebug.Log("比赛结果百分比数据 myside = {0}  otherside = {1}", myside, otherside);
                // GetBattleResult returned true only with LogicRole.Self set, which this call
                // relies on; total is only logged.
                RequestHelper.ReportBattle(LogicRole.Self.Session.ID, myside, otherside);

                if (onResult != null)
                {
                    onResult(myside, otherside);
                }
            }
            else
            {
                TDebug.LogError("Cannot get result from Paint manager");
            }
        }

        public void SetBattleResult(float redResult, float blueResult, List<UserBattleStat> dataList)
        {
            // Non-Red players take the blue result as their own. Both values are scaled by 0.01,
            // so 6000 becomes 60.
            float mySide = redResult;
            float otherSide = blueResult;
            if (BattleRoomAgent.singleton.PlayerSelf.getFaction() != Faction.Red)
            {
                mySide = blueResult;
                otherSide = redResult;
            }

            mySide *= 0.01f;
            otherSide *= 0.01f;
            TDebug.Log("比赛结果服务器端计算 myside = {0}  otherside = {1}", mySide, otherSide);

            var gameModule = FindModule<GameModule>();
            gameModule.StopAudio();
            // Only a strictly greater score wins: a tie counts as a loss and plays the loser
            // music.
            IsWinner = mySide > otherSide;
            if (IsWinner)
            {
                gameModule.PlayAudio(EMusic.winner);
            }
            else
            {
                gameModule.PlayAudio(EMusic.loster);
            }

            UpdateStage1(mySide, otherSide);
            UpdateStage2(dataList);
        }

        public void SetTutorialResult(float mySideScore, float otherSideScore)
        {
            var paintManagerModule = FindModule<PaintManagerModule>();
            if (paintManagerModule == null)
            {
                TDebug.LogError("Cannot find Paint manager");
                return;
            }

            Faction mySideFaction = (Faction)LogicRole.Self.Session.Faction;
            var mySideColor = paintManagerModule.GetFactionColor((byte)mySideFaction);

            // Red players face Blue; any other faction, including None, faces Red.
            Faction otherSideFaction = mySideFaction == Faction.Red ? Faction.Blue : Faction.Red;
            var otherSideColor = paintManagerModule.GetFactionColor((byte)otherSideFaction);

            m_OverWindow.Stage1.UpdateTutorialUI(mySideScore, otherSideScore, mySideColor, otherSideColor);
        }

        void UpdateStage1(float mySideScore, float otherSideScore)
        {
            var paintManagerModule = FindModule<PaintManagerModule>();
            if (paintManagerModule == null)
            {
                TDebug.LogError("Cannot find Paint manager");
                return;
            }

            var mySideColor = paintManagerModule.GetFactionColor((byte)BattleRoomAgent.singleton.PlayerSelf.getFaction());
            var otherSideColor = paintManagerModule.GetFactionColor(BattleRoomAgent.singleton.PlayerSelf.getFaction() != Faction.Red ? (byte)1 : (byte)2);
            m_OverWindow.Stage1.UpdateBattleUI(mySideScore, otherSideScore, mySideColor, otherSideColor);
        }

        void UpdateStage2(List<UserBattleStat> resultList)
        {
            // Stage two is skipped with an alert when either list is null. An empty result list
            // still builds rows, with zeroed stats.
            if (m_RoleDataList == null || resultList == null)
            {
                TDebug.LogWarning("角色集合或结果数据集合为空");
                OnFailAlert("The resulting data is empty");
                return;
            }

            // Stays an empty RoleData with Id 0 when the local player is not among the recorded
            // roles.
            RoleData self = new RoleData();
            List<RoleData> ally = new List<RoleData>();
            List<RoleData> enemy = new List<RoleData>();
            // Each recorded role is copied, so the snapshot stays unchanged. Stats are filled only
            // when both a server stat with the same ID and a live LogicRole are found; otherwise
            // they stay 0. Roles outside the own faction, including neutral ones, go to the enemy
            // list.
            foreach (var src in m_RoleDataList)
            {
                var dst = new RoleData()
                {
                    Id = src.Id,
                    Faction = src.Faction,
                    DisplayName = src.DisplayName,
                    Profession = src.Profession,
                };

                // 结果数据
                var result = resultList.Find(r => r.getId() == src.Id);
                var lRole = m_syncLogic.LogicObjMgr.Find<LogicRole>(lRole1 => lRole1.Session.ID == src.Id);

                if (result != null && lRole != null)
                {
                    dst.Points = result.getPoints();
                    dst.Score = (int)lRole.AbilitySystem.Properties[PropertyKey.Score].Value;
                    dst.AttKillCount = lRole.Statistician.AttKillCount;
                    dst.SkillKillCount = lRole.Statistician.SkillKillCount;
                }

                if (BattleRoomAgent.singleton.PlayerSelf.getId() == dst.Id)
                {
                    self = dst;
                }

                // 分阵营
                if (src.Faction == BattleRoomAgent.singleton.PlayerSelf.getFaction())
                {
                    ally.Add(dst);
                }
                else
                {
                    enemy.Add(dst);
                }

            }

            // Both lists are sorted by descending score. List.Sort is not stable, so equal scores
            // may appear in any order.
            ally.Sort(SortScore);
            enemy.Sort(SortScore);

            m_OverWindow.Stage2.UpdateUI(self, ally, enemy);
        }

        /// <summary>
        /// Negative when left scores higher, which puts higher scores first; equal scores compare
        /// as 0.
        /// </summary>
        int SortScore(RoleData left, RoleData right)
        {
            if (left.Score > right.Score)
            {
                return -1;
            }

            if (left.Score < right.Score)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Does nothing when no AlertModule is found.
        /// </summary>
        void OnFailAlert(string alertTxt)
        {
            var alert = FindModule<AlertModule>();
            if (alert != null)
            {
                alert.SetButtonText(AlertModule.AlertButton.Positive, "OK");
                alert.ShowAlert(alertTxt, null);
            }
        }

        /// <summary>
        /// Row data for the result screen: RecordRoleData fills the identity fields, and
        /// UpdateStage2 adds Points, Score and kill counts.
        /// </summary>
        public class RoleData
        {
            /// <summary>
            /// 角色标识
            /// </summary>
            public int Id { get; set; }

            /// <summary>
            /// 玩家阵营
            /// </summary>
            public Faction Faction { get; set; }

            /// <summary>
            /// 角色昵称
            /// </summary>
            public string DisplayName { get; set; }

            /// <summary>
            /// 角色职业
            /// </summary>
            public int Profession { get; set; }

            /// <summary>
            /// 分数
            /// </summary>
            public int Score { get; set; }

            /// <summary>
            /// 获胜脑花积分
            /// </summary>
            public int Points { get; set; }

            /// <summary>
            /// 普攻击杀
            /// </summary>
            public int AttKillCount { get; set; }

            /// <summary>
            /// 技能击杀
            /// </summary>
            public int SkillKillCount { get; set; }
        }
    }
}
