/*
 * Shows object-cache usage for two sources, refreshed on every render. The first is the sync logic
 * of the battle controller, or of the sync test module when no controller is found. The second is
 * the network data cache of the BattleRoomAgent singleton. Each cache section is drawn as its type
 * name followed by its recycled and running counts.
 */
using UnityEngine;

using UT_UI;
using UT_Core;

using SC.Network;
using DALRITRO.Basic.Cache;
using DALRITRO.Sync;
using Assets.Target.App.Game.Modules;

namespace UT_Tool
{
    public class ObjectCacheStateWindow : UIWindow
    {
        protected override void OnRender(int nID)
        {
            if (GUILayout.Button("关闭"))
            {
                Hide();
            }

            GUILayout.BeginVertical();
            GUILayout.Label("Sync data:");
            BattleControllerModule battleControllerModule = Module.FindModule<BattleControllerModule>();
            SyncLogicDebugable sload = null;
            SyncLogicTestModule syncLogicModule = Module.FindModule<SyncLogicTestModule>();
            // BattleControllerModule wins when both modules exist; the test module is checked only
            // when no battle controller is found.
            if (battleControllerModule != null)
            {
                // The as-cast leaves sload null when the sync logic is not a SyncLogicDebugable,
                // and the sync section is then skipped.
                sload = battleControllerModule.SyncLogic as SyncLogicDebugable;
            }
            else if(syncLogicModule != null)
            {
                sload = syncLogicModule.SyncLogic as SyncLogicDebugable;
            }
            if (sload != null)
            {
                GUILayout.BeginVertical();
                System.Action<ObjectCacheSection> eachHandle = (cache) =>
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(20);
                    GUILayout.Label(cache.CachedObjectType.Name);
                    // Drawn as "recycled-running", so 3 recycled and 5 running objects show as
                    // "3-5".
                    GUILayout.Label(string.Format("{0}-{1}", cache.RecycledCount, cache.RunningCount));
                    GUILayout.EndHorizontal();
                };
                sload.DataCache.Foreach(eachHandle);
                GUILayout.EndVertical();
            }

            GUILayout.Space(30);
            GUILayout.Label("Net data:");
            // The net section is drawn only while a BattleRoomAgent singleton exists; its heading
            // label above is always shown.
            if(BattleRoomAgent.singleton != null)
            {
                GUILayout.BeginVertical();
                System.Action<ObjectCacheSection> eachHandle = (cache) =>
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(20);
                    GUILayout.Label(cache.CachedObjectType.Name);
                    GUILayout.Label(string.Format("{0}-{1}", cache.RecycledCount, cache.RunningCount));
                    GUILayout.EndHorizontal();
                };
                BattleRoomAgent.singleton.DataObjectCache.Foreach(eachHandle);
                GUILayout.EndVertical();
            }
            
            GUILayout.EndVertical();
        }
    }
}
