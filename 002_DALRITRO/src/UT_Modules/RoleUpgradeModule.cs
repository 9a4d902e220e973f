/*
 * Sends a request to raise one stat of a user role and applies the server's reply to the local
 * HTTP session. The command carries the user id, role id, stat name and target level. On success,
 * the returned role replaces the session's copy and the growth cost for its reported level is
 * subtracted from the session's Rainbow balance. Error codes and transport failures are shown
 * through AlertModule, and the caller's onResponse runs after the success and error-code paths.
 */
using System;
using UnityEngine;
using UT_Core;
using UT_Data;
using UT_Windows;
using Assets.Target.App.Game.Modules;
using Assets.Target.App.Game.Controllors;
using SC.Network.Http;

namespace UT_Modules
{
	[Window (typeof(RoleUpgradeWindow),true)]
    public class RoleUpgradeModule : Module
    {
		RoleUpgradeWindow m_targetWindow;
		public RoleUpgradeModule()
        {

        }

        public int Profession
        {
            get;
            private set;
        }

		protected override void OnLoad()
		{
			base.OnLoad ();
			// m_window is cast once on load, and Init depends on this having run.
			m_targetWindow = (RoleUpgradeWindow)m_window;
		}

		public void Init(int profession)
		{	
			this.Profession = profession;
			m_targetWindow.Show();
		}

		/// <summary>
		/// Uses the logged-in user's id from the HTTP session, so a session must exist.
		/// </summary>
		public void RequestRoleUpgrade(int userRoleId,RoleUpgradeWindow.UpgradeState type,int nextLevel,Action onResponse)
		{
			HttpRequestRoleUpgrade (HttpClient.singleton.Session.UserId,userRoleId,type,nextLevel,onResponse);
		}

		public static void HttpRequestRoleUpgrade(long uid,int userRoleId,RoleUpgradeWindow.UpgradeState type,int nextLevel,Action onResponse)
		{
			HttpCommand cmd = new HttpCommand ();
			cmd.Name = "rug";
			cmd.Params ["uid"] = uid;
			cmd.Params ["id"] = userRoleId;

			// A type outside the three handled states leaves the stat name empty.
			string typeStr = string.Empty;
			switch (type) 
			{
				case RoleUpgradeWindow.UpgradeState.Attack:
					typeStr = "attack";
					break;
				case RoleUpgradeWindow.UpgradeState.Health:
					typeStr = "life";
					break;
				case RoleUpgradeWindow.UpgradeState.Power:
					typeStr = "power";
					break;
			}
			cmd.Params ["type"] = typeStr;

			cmd.Params ["next_level"] = nextLevel;

			cmd.OnResponse = (response) => 
			{
				// A transport error shows an alert and returns without calling onResponse.
				if(response.IsHttpError)
				{
					OnHttpFail(response.ErrorMessage);
					return;
				}
				// A reply without a code field counts as 0, which means success; the float value
				// is truncated to int.
				int ret = 0;
				DALRITRO.Basic.Json.JSONObject code = response.Data["code"];
				if(code != null)
				{
					ret = (int)code.ValueAsFloat();
				}

				// Codes 400 to 403 each show their own localized text and any other positive code
				// shows nothing. In every case onResponse still runs, so the caller can refresh.
				if(ret>0)
				{
					switch (ret) 
					{
						case 400:
							OnHttpFail(Language.GetString(34));
							break;
						case 401:
							OnHttpFail(Language.GetString(35));
							break;
						case 402:
							OnHttpFail(Language.GetString(36));
							break;
						case 403:
							OnHttpFail(Language.GetString(37));
							break;
					}

					if(onResponse != null)
					{
						onResponse();
					}
					return;
				}

				DALRITRO.Basic.Json.JSONObject data = response.Data["data"];
				if(data != null)
				{	
					HttpSession.UserRole role = LoginController.HandleUserRole(data);
					DRoleGrow roleGrow = DRoleGrow.GetRoleGrow(role.Roleid);
					// If there is no growth table for the role, this returns before the session is
					// updated and without calling onResponse.
					if(roleGrow == null)
					{
						return;
					}
					HttpClient.singleton.Session.UserRoles[role.Id] = role;
					float totalCost = 0;
					switch (type) 
					{
						case RoleUpgradeWindow.UpgradeState.Attack:
							// The cost is looked up at the level in the returned role, not at
							// nextLevel.
							totalCost = roleGrow.GetAttackGrowCost(role.AttackLevel);
							break;
						case RoleUpgradeWindow.UpgradeState.Health:
							totalCost = roleGrow.GetLifeGrowCost(role.LifeLevel);
							break;
						case RoleUpgradeWindow.UpgradeState.Power:
							totalCost = roleGrow.GetPowerGrowCost(role.PowerLevel);
							break;
					}
					HttpClient.singleton.Session.Rainbow -= totalCost;
				}																
				// This is also reached when the reply has no data field, which leaves the session
				// unchanged.
				if(onResponse != null)
				{
					onResponse();
				}
			};	

			HttpClient.singleton.SendCommand (cmd);
		}
		

		private static void OnHttpFail(string alertTxt)
		{
			// If no AlertModule is loaded, the message is dropped.
			AlertModule alterModule = Module.FindModule<AlertModule> ();
			if (alterModule != null)
			{	
				alterModule.SetButtonText (AlertModule.AlertButton.Positive, "OK");
				alterModule.ShowAlert (alertTxt, null);
			}
		}

    }
}
