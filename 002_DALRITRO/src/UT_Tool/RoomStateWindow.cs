/*
 * Draws a debug window with Unity's immediate-mode GUI that shows the battle room connection,
 * frame-sync counters and network message statistics. Each OnRender call rebuilds the whole layout
 * from live state: the battle module and the BattleRoomAgent singleton for connection and user
 * count, the sync logic context when frame-sync debugging is on, and the agent's Statistic object
 * for ping and message counts. The toggle and tab fields keep their values between renders, so
 * choices made in the window persist while it stays open.
 */
using SC.Network;
using Assets.Target.App.Game.Modules;
using DALRITRO.Sync;
using DALRITRO.Sync.Controllers;
using UnityEngine;
using UT_Core;
using UT_UI;
using com.chameleon.moba.entitys;
using Assets.Target.Common.Tools;
using Assets.Target.App.Game.Utils;
using DALRITRO.Basic.FixNum;

namespace UT_Tool
{
    public class RoomStateWindow : UIWindow
    {
        /// <summary>
        /// Selected tab of the send/receive grid: 0 shows sent message details, any other value
        /// shows received ones.
        /// </summary>
        int mSendRecieveToggleIndex = 0;
        private bool mShowStaticSceneItems = true;
        private bool mShowMiniMap = true;
        private bool mShowWindow = true;

        protected override void OnRender(int nID)
        {
            if (GUILayout.Button("关闭"))
            {
                Hide();
            }

            var modBattle = Module.FindModule<BattleControllerModule>();
            if (modBattle != null)
            {
                GUILayout.Label(string.Format("房间状态:{0}", Singleton<BattleRoomAgent>.singleton.IsConnected ? "已连接" : "未连接"));
                GUILayout.Label(string.Format("用户个数:{0}", Singleton<BattleRoomAgent>.singleton.UserCount));
                if (modBattle.IsInBattle)
                {
                    mShowStaticSceneItems = GUILayout.Toggle(mShowStaticSceneItems, "显示场景静态元素");
                    // Applied on every render while in battle, not only when the toggle changes,
                    // so the scene is set back to the toggle's value each frame.
                    SceneHelper.SetSceneStaticItemsEnable(mShowStaticSceneItems);

                    mShowWindow = GUILayout.Toggle(mShowWindow, "显示所有窗口");
                    SceneHelper.SetWindowEnable(mShowWindow);

                    mShowMiniMap = GUILayout.Toggle(mShowMiniMap, "显示小地图");
                    SceneHelper.SetMiniMapCameraEnable(mShowMiniMap);
                }
            }

            if (DebugToggles.UserFrameSync)
            {
                SyncLogicDebugable logicDebug = null;

                var modSyncTest = Module.FindModule<SyncLogicTestModule>();
                // The battle module takes priority; the sync test module's logic is read only when
                // no battle module exists. The as cast leaves logicDebug null if the logic is not
                // a SyncLogicDebugable, and then the whole sync section is hidden.
                if (modBattle != null)
                {
                    logicDebug = modBattle.SyncLogic as SyncLogicDebugable;
                }
                else if (modSyncTest != null)
                {
                    logicDebug = modSyncTest.SyncLogic as SyncLogicDebugable;
                }

                if (logicDebug != null)
                {
                    SyncLogicContext context = logicDebug.Context;
                    if (GUILayout.Button("请求结束游戏"))
                    {
                        context.Sender.RequestGameState(GMCommand.Over, "手动请求结束");
                    }
                    // The Fix timer values are cast to float only for display and shown with three
                    // decimals, for example 0.033/0.066.
                    GUILayout.Label(string.Format("逻辑帧计时器:{0}/{1}", ((float)context.LogicTimer).ToString("0.000"), ((float)context.LogicFrameDuration).ToString("0.000")));
                    GUILayout.Label(string.Format("收到回合帧:{0}", context.TurnDataMgr.LastTurnID));
                    GUILayout.Label(string.Format("处理回合帧:{0}", context.TurnFrameID));
                    GUILayout.Label(string.Format("延迟回合数:{0}", context.LagTurnCount));
                    GUILayout.Label(string.Format("当前逻辑帧:{0}", context.LogicFrameID));
                    GUILayout.Label(string.Format("当前逻辑对象数:{0}", context.LogicObjectMgr.Count));
                    GUILayout.Label(string.Format("当前渲染对象数:{0}", context.RenderObjectMgr.Count));
                }
            }
            // The ping and message section is skipped when the agent has no Statistic object.
            if (Singleton<BattleRoomAgent>.singleton.Statistic != null)
            {
                GUILayout.Label(string.Format("乒乓次数：{0}", Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Count));
                GUILayout.Label(string.Format("平均延迟：{0}ms", Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Avg));
                GUILayout.Label(string.Format("延迟范围：[{0},{1}]ms", Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Min, Singleton<BattleRoomAgent>.singleton.Statistic.DelayStatistic.Max));
                GUILayout.Label(string.Format("发送指令数:{0}", Singleton<BattleRoomAgent>.singleton.Statistic.SendStatistic.Count));
                GUILayout.Label(string.Format("接收指令数:{0}", Singleton<BattleRoomAgent>.singleton.Statistic.RecieveStatistic.Count));
                if (GUILayout.Button("清空指令统计"))
                {
                    Singleton<BattleRoomAgent>.singleton.Statistic.ResetMessageDetail();
                }
                // With two labels and xCount equal to the array length, both choices sit on one
                // row; the returned index picks which details dictionary is listed below.
                string[] toggles = new string[] { "发送", "接收" };
                mSendRecieveToggleIndex = GUILayout.SelectionGrid(mSendRecieveToggleIndex, toggles, toggles.Length);
                var messageDetails = Singleton<BattleRoomAgent>.singleton.Statistic.SendMessageDetails;
                if (mSendRecieveToggleIndex != 0)
                {
                    messageDetails = Singleton<BattleRoomAgent>.singleton.Statistic.RecieveMessageDetails;
                }

                GUILayout.BeginVertical();
                // Each entry is drawn as one row of its key and the Count of its value.
                foreach (var message in messageDetails)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(message.Key);
                    GUILayout.Label(string.Format("{0}", message.Value.Count.ToString()));
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();
            }
        }
    }
}
