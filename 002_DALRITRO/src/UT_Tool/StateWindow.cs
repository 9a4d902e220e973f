/*
 * Shows the local player's role for debugging: position, move and face directions, and each
 * ability-system property whose name contains the typed filter text, ignoring case. OnRender draws
 * the filter field before the role, so text typed this frame already filters this frame's list.
 */
using DALRITRO.AbilitySystem.Properties;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using UT_UI;

namespace UT_Tool
{
	public class StateWindow : UIWindow
	{
		string m_roleID = string.Empty;
		string mPropFilter = string.Empty;

		void RenderRoleState(LogicRole role)
		{
			string propFilter = mPropFilter.ToLower();
            // A null argument falls back to LogicRole.Self; if that is null too, only a red prompt
            // is drawn.
            if (null == role)
				role = LogicRole.Self;
			if (null == role)
			{
				GUILayout.Label(string.Format("<color=#ff0000>请选择角色</color>"));
				return;
			}

			GUILayout.Label(string.Format("<color=#ff0000>位置:</color><color=#00ff00>[{0:F3},{1:F3}]</color>", role.Position.x, role.Position.y));
			GUILayout.Label(string.Format("<color=#ffff00>移向:</color><color=#00ff00>[{0:F3},{1:F3}]</color>", role.MoveForward.x, role.MoveForward.y));
			GUILayout.Label(string.Format("<color=#ffff00>面向:</color><color=#00ff00>[{0:F3},{1:F3}]</color>", role.FaceForward.x, role.FaceForward.y));

			System.Action<PropertyKey, Property> cb = (PropertyKey k, Property v) =>
			{
				// Both sides are lowercased, so the match ignores case; an empty filter matches
				// every property because any string contains the empty string.
				if (k.ToString().ToLower().Contains(propFilter))
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(string.Format("<color=#ff0000>{0}:</color>", k));
					GUILayout.Label(string.Format("<color=#00ff00>{0:F3}</color>", v.Value));
					GUILayout.EndHorizontal();
				}
			};
			GUILayout.BeginVertical();
			role.AbilitySystem.Properties.Foreach(cb);
			GUILayout.EndVertical();
		}

		protected override void OnRender(int nID)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("请输入属性过滤器");
			mPropFilter = GUILayout.TextField(mPropFilter);
			GUILayout.EndHorizontal();


			RenderRoleState(LogicRole.Self);
		}
	}
}
