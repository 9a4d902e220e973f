/*
 * A debug window for inspecting a saved battle log: the user enters a replay ID, loads it, and
 * sees the header fields next to what was actually read back. readReplay opens the log through a
 * BattleLogReader that shares this window's object cache, reads turns until the header's count or
 * the first failure, and records whether End reports success. Before each new load,
 * clearReplayData returns earlier turn and verify objects to the cache. A separate button
 * registers the playback module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Data;
using DALRITRO.Sync.Data.BattleLog;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace UT_Tool
{
    public class BattleReplayWindow : UT_UI.UIWindow
    {
        /// <summary>
        /// A pool shared by the reader, the payload creator and the turn lists; objects taken from
        /// it are recycled in clearReplayData.
        /// </summary>
        private ObjectCache mDataCache = new ObjectCache();
        private string mBattleToken;
        private BattleLogReader mBattleLogReader;
        private List<TurnData> mTurnData = new List<TurnData>();
        private List<TurnVarifyData> mTurnVarifyData = new List<TurnVarifyData>();
        private bool mBattleLogLoadSucced = false;

        /// <summary>
        /// This is immediate-mode GUI and runs on every GUI pass, so buttons act in the pass where
        /// they are clicked and the labels always show the current fields.
        /// </summary>
        protected override void OnRender(int nID)
        {
            if (GUILayout.Button("打开回放目录"))
                openReplayDir();

            GUILayout.BeginHorizontal();
                GUILayout.Width(120);
            GUILayout.Label("请输入回放ID:");
            mBattleToken = GUILayout.TextField(mBattleToken);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("读取回放"))
                readReplay();
            if (GUILayout.Button("播放回放"))
                UT_Core.Module.RegisterModule<Assets.Target.App.Game.Modules.BattlePlaybackModule>(true);
            GUILayout.EndHorizontal();

            // The details block appears only after a log opens successfully, because a failed
            // Begin sets the reader back to null.
            if (mBattleLogReader != null)
            {
                GUILayout.BeginVertical();

                GUILayout.BeginHorizontal();
                GUILayout.Label("文件类型:");
                GUILayout.Label(mBattleLogReader.Header.MagicStr);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("版本:");
                GUILayout.Label(mBattleLogReader.Header.Version.ToString());
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("校验值:");
                GUILayout.Label(mBattleLogReader.Header.CRC32.ToString());
                GUILayout.EndHorizontal();

                // The header values are what the file claims. The read-back checksum and counts
                // next to them come from the actual read, so a mismatch shows the file and its
                // header disagree.
                GUILayout.BeginHorizontal();
                GUILayout.Label("读取校验值:");
                GUILayout.Label(mBattleLogReader.CRC32.ToString());
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("回合数:");
                GUILayout.Label(mBattleLogReader.Header.TurnCount.ToString());
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("读取回合数:");
                GUILayout.Label(mTurnData.Count.ToString());
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("读取校验数:");
                GUILayout.Label(mTurnVarifyData.Count.ToString());
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("读取校验:");
                GUILayout.Label(mBattleLogLoadSucced ? "成功" : "失败");
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("玩家数:");
                GUILayout.Label(mBattleLogReader.Sesssions.Count.ToString());
                GUILayout.EndHorizontal();

                foreach (var session in mBattleLogReader.Sesssions)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label($"玩家:{session.DisplayName}({session.ID})[{session.mFlag}]");
                    GUILayout.EndHorizontal();
                }

                GUILayout.EndVertical();
            }
        }

        private void openReplayDir()
        {
            string dir = System.IO.Path.Combine(Application.persistentDataPath, BattleLogStorage.Spec.ROOT_DIR_NAME);
            // UseShellExecute makes the system open the folder with its default handler instead of
            // running it as a program.
            Process.Start(new ProcessStartInfo(dir) { UseShellExecute = true });
        }

        private void clearReplayData()
        {
            mBattleLogReader = null;
            foreach (var turn in mTurnData)
                turn.Recycle();
            mTurnData.Clear();

            foreach (var verify in mTurnVarifyData)
                verify.Recycle();
            mTurnVarifyData.Clear();
            mBattleLogLoadSucced = false;
        }

        private void readReplay()
        {
            clearReplayData();
            mBattleLogReader = new BattleLogReader(mDataCache);
            // The reader builds input payloads through this creator, so every payload in the log
            // is a GSGameInputPayload taken from the shared cache.
            var handler = new BattleLogContext.PayloadCreatorHandler(() => mDataCache.CreateOrReuse<Assets.Target.Common.Controllers.GSGameInputPayload>());
            mBattleLogReader.PayloadCreator = handler;
            if (!mBattleLogReader.Begin(mBattleToken))
            {
                mBattleLogReader = null;
                return;
            }

            short turnCount = mBattleLogReader.Header.TurnCount;
            // Reads at most TurnCount turns. The first failed read stops the loop and that turn's
            // objects are not added, so mTurnData.Count can be lower than the header count.
            for (short i = 0; i < turnCount; i++)
            {
                var turn = mDataCache.CreateOrReuse<TurnData>();
                var verify = mDataCache.CreateOrReuse<TurnVarifyData>();
                if (mBattleLogReader.ReadThenFill(turn, verify))
                {
                    mTurnData.Add(turn);
                    mTurnVarifyData.Add(verify);
                }
                else break;
            }
            mBattleLogLoadSucced = mBattleLogReader.End();
        }
    }
}
