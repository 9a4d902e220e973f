/*
 * Wraps a PaintMarkManager that holds the painted map, and forwards fixed-point paint requests,
 * faction and color lookups and coordinate conversions to it. OnLoad loads the manager. Init must
 * then run to find the BattleMapModule, map the grid and subscribe to paint events, which are
 * passed on to the battle map while it is enabled. OnUnload undoes the subscription and clears the
 * manager. On top of the forwarding it adds grid-of-points painting, a per-role ground faction
 * factor, end-of-match shares for the local player's side, and a search for the nearest tile
 * matching a faction filter.
 */
using Assets.Target.App.Game.Managers;
using Assets.Target.App.Game.Windows;
using Assets.Target.Common.Tools;
using chameleon.sync.controllers.game.actors;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.bornspot;
using com.chameleon.moba.entitys;
using Es.InkPainter;
using DALRITRO.Basic.FixNum;
using System;
using System.Collections.Generic;
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Modules
{
    [WindowAttribute(typeof(PaintManagerWindow), false)]
    public class PaintManagerModule : Module
    {
        /// <summary>
        /// 默认刷子等级
        /// </summary>
        protected static readonly byte DEFAULT_BRUSH_LEVEL = PaintBrushManager.BRUSH_LEVEL_MIN;

        /// <summary>
        /// 战场地图模块
        /// </summary>
        protected BattleMapModule mBattleMapModule = null;
        /// <summary>
        /// 绘画管理
        /// </summary>
        protected PaintMarkManager mMarkMgr = new PaintMarkManager();

        /// <summary>
        /// Formats and prints only when DebugToggles.PaintLogEnabled is set, so disabled logging
        /// skips the string.Format work.
        /// </summary>
        protected void Log(string format, params object[] para)
        {
            if (DebugToggles.PaintLogEnabled)
            {
                TDebug.Log("<color=#00FFFF>PaintManagerModule:{0}</color>", string.Format(format, para));
            }
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            mMarkMgr.Load();
        }

        /// <summary>
        /// Call after OnLoad; the mark manager is mapped with the fixed values (0,0) and (64,96).
        /// Each call adds another onPaintEvent subscription, so calling it twice without OnUnload
        /// forwards each event twice.
        /// </summary>
        public void Init()
        {
            mBattleMapModule = FindModule<BattleMapModule>();

            mMarkMgr.InitMap(FixVec2.Zero, new FixVec2(64, 96));
            mMarkMgr.OnPaintEvent += onPaintEvent;
        }

        /// <summary>
        /// Drops the event when Init found no BattleMapModule or that module is disabled.
        /// </summary>
        protected void onPaintEvent(FixVec2 normalizedPos,Brush brush)
        {
            if(mBattleMapModule!=null&&mBattleMapModule.IsEnabled)
            {
                mBattleMapModule.OnPaintEvent(normalizedPos, brush);
            }
        }

        /// <summary>
        /// Reverses Init, so Init must run again before paint events reach a map module.
        /// </summary>
        protected override void OnUnload()
        {
            mMarkMgr.OnPaintEvent -= onPaintEvent;
            mMarkMgr.Clear();
            mBattleMapModule = null;
        }

        /// <summary>
        /// 获取刷子等级对应的半径
        /// </summary>
        public Fix GetBrushColliderRadius(byte burshID, byte brushLevel)
        {
            return mMarkMgr.GetBrushCollidarRadius(burshID, brushLevel);
        }

        /// <summary>
        /// 在世界坐标上绘制
        /// </summary>
        public Fix Paint(Fix timestamp, FixVec2 pos, Faction faction, byte brushLevel)
        {
            Log("Paint[{0},{1}] faction={2} brushlvl={3}", pos.x, pos.y, faction.ToString(), brushLevel);
            // The faction enum is passed as its byte value, the same form GetWorldPosFaction
            // returns.
            return mMarkMgr.PaintOnWorldPos(timestamp, pos.x, pos.y, 1, brushLevel, (byte)faction);
        }

        /// <summary>
        /// 在地图上绘制一个矩形
        /// 指定刷子边长为矩形一边的长度
        /// </summary>
        /// <param name="orgin">矩形左下角</param>
        /// <param name="rang">矩形长宽</param>
        /// <param name="step">每一点绘画坐标相隔长度</param>
        /// <param name="faction">绘制阵营</param>
        /// <param name="brushLevel">刷子等级</param>
        public Fix PaintRect(Fix timestamp, FixVec2 orgin, FixVec2 rang, FixVec2 step, Faction faction, byte brushLevel)
        {
            // rang is used as a count of points per axis, not a length: x and y step by one from
            // zero while below rang, and step scales them. Example: orgin (10,10), rang (2,3),
            // step (0.5,0.5) gives x in {10, 10.5} and y in {10, 10.5, 11}, so six Paint calls. A
            // fractional rang such as 2.5 yields three columns; a zero or negative rang yields no
            // points and a result of zero.
            List<FixVec2> list = new List<FixVec2>();
            for (var x = Fix.Zero; x < rang.x; x += Fix.One)
            {
                for (var y = Fix.Zero; y < rang.y; y += Fix.One)
                {
                    var pos = new FixVec2(orgin.x + x * step.x, orgin.y + y * step.y);
                    list.Add(pos);
                }
            }

            Fix count = Fix.Zero;
            for (int i = 0; i < list.Count; i++)
            {
                count += Paint(timestamp, list[i], faction, brushLevel);
            }

            return count;
        }

        /// <summary>
        /// 绘制圆形区域
        /// </summary>
        public Fix PaintCircle(Fix timestamp, FixVec2 centerWorldPos, Fix r, byte brushLevel, Faction faction)
        {
            return mMarkMgr.PaintCircle(timestamp, centerWorldPos, r, 1, brushLevel, faction);
        }

        /// <summary>
        /// 获取阵营颜色
        /// </summary>
        public Color GetFactionColor(byte faction)
        {
            return mMarkMgr.GetFactionColor(faction);
        }

        public Color GetEffectColor(byte faction)
        {
            return mMarkMgr.GetEffectColor(faction);
        }

        public DisplayColorSchema GetColorSchema(byte faction)
        {
            return mMarkMgr.GetColorSchema(faction);
        }

        /// <summary>
        /// 获取世界坐标上对应笔触的阵营属性
        /// </summary>
        public byte GetWorldPosFaction(FixVec2 worldPos)
        {
            return mMarkMgr.GetFactionOnWorldPos(worldPos.x, worldPos.y);
        }

        /// <summary>
        /// 计算角色相对地表笔触阵营的阵营系数（角色阵营==地表笔触阵营 1； 地表笔触阵营=中立 0 ； 地表笔触阵营=!角色阵营 -1）
        /// </summary>
        public sbyte CalcRoleFactionFactorOnGround(LogicRole role)
        {
            // Own faction is checked first, so a role whose session faction is None, standing on
            // None ground, gets 1, not 0. Any other mismatch gives -1.
            byte groundFactionOnRole = GetWorldPosFaction(role.Position);
            if (groundFactionOnRole == role.Session.Faction)
            {
                return 1;
            }
            else if (groundFactionOnRole == (byte)Faction.None)
            {
                return 0;
            }
            else
            {
                return -1;

            }
        }

        public void DrawDebugState()
        {
            if (DebugToggles.ShowPaintingGrid && mMarkMgr.IsMapped)
            {
                mMarkMgr.DrawDebug();
            }
        }

        /// <summary>
        /// 获取该局的战斗结果
        /// </summary>
        public bool GetBattleResult(out float mySide, out float otherSide, out float total)
        {
            // mySide and otherSide are read from the manager's per-faction result, and a missing
            // faction leaves 0. The other side is Blue unless the player is Blue, in which case it
            // is Red. Returns false with both zeroed when there is no LogicRole.Self; total is set
            // either way.
            System.Collections.Generic.Dictionary<byte, float> result = mMarkMgr.GetPaintResult();
            total = mMarkMgr.TotalTileCount;
            mySide = 0;
            otherSide = 0;
            if (LogicRole.Self != null)
            {
                var playerFaction = LogicRole.Self.Session.Faction;
                result.TryGetValue(playerFaction, out mySide);

                Faction otherSideFaction = playerFaction != (byte)Faction.Blue ? Faction.Blue : Faction.Red;
                result.TryGetValue((byte)otherSideFaction, out otherSide);
                return true;
            }
            else
            {
                mySide = otherSide = 0;
                return false;
            }
        }

        /// <summary>
        /// min and max are already map distances when they arrive here from
        /// GetNearestFactionPosition.
        /// </summary>
        protected FixVec2? getNearestFactionPositionWithForward(int mapPosX, int mapPosY, FactionFilter factionFilter,int min,int max, FixVec2? forward = null)
        {
            Fix threshold = Fix.Half;
            FixVec2 forwardT = FixVec2.Zero;
            // The int overload of Random.Range excludes its maximum, so rand is 1 to 9 and
            // freeRadiusSearch is true for 6 to 9, four chances in nine.
            float rand = UnityEngine.Random.Range(1, 10);
            bool freeRadiusSearch = rand > 5 ? true : false;
            // Returns the first tile in GetTileAround's order that passes the direction check and
            // matches the filter, or null when none does.
            foreach (FixVec2 mapPos in mMarkMgr.GetTileAround(mapPosX, mapPosY, min, max, false, freeRadiusSearch))
            {
                if (forward != null)
                {
                    forwardT.x = mapPos.x - mapPosX;
                    forwardT.y = mapPos.y - mapPosY;
                    // Keeps only tiles whose normalized direction from the role lies within 0.5 of
                    // forward. Example with forward (1,0): a tile straight ahead gives difference
                    // 0 and is kept; a tile in direction (0,1) gives (-1,1), magnitude about 1.41,
                    // and is skipped.
                    if ((forwardT.Normalize() - forward.Value).GetMagnitude() >= threshold)
                    {
                         continue;
                    } 
                }

                if (mMarkMgr.IsMapTileFactionMatch((int)mapPos.x, (int)mapPos.y, factionFilter))
                {
                    return mapPos;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取角色周围符合条件的最近绘制点
        /// </summary>
        /// <param name="min">最小距离</param>
        /// <param name="max">最大距离</param>
        public FixVec2? GetNearestFactionPosition(LogicRole role, FactionFilter factionFilter, int min, int max, FixVec2? forward = null)
        {
            FixVec2 rolePos = mMarkMgr.WorldPos2MapPosition(role.Position);
            // min is floored and max ceiled after conversion, so the search ring only widens:
            // converted lengths 1.6 and 3.2 become 1 and 4. The role's map position is truncated
            // to whole tiles, and a hit is converted back to world coordinates.
            int mapMinDistance = (int)FixMath.Floor(mMarkMgr.WorldLength2MapLength(min));
            int mapMaxDistance = (int)FixMath.Ceiling(mMarkMgr.WorldLength2MapLength(max));
            int roleMapPosX = (int)rolePos.x;
            int roleMapPosY = (int)rolePos.y;

            var fixPos = getNearestFactionPositionWithForward(roleMapPosX, roleMapPosY, factionFilter, mapMinDistance, mapMaxDistance, forward);
            if (fixPos != null)
            {
                return mMarkMgr.MapPosition2WorldPosition(fixPos.Value);
            }
            return null;
        }


        public FixVec2 WorldPos2NormalizedPos(FixVec2 worldPos)
        {
            return mMarkMgr.WorldPos2NormalizedPos(worldPos);
        }
    }
}
