/*
 * Asks the server to unpack a box for a user and turns the JSON reply into hit and add results
 * passed to a callback. An HTTP error or a positive reply code shows an alert where possible and
 * calls back with two nulls. On success the cost is subtracted from the session score before the
 * results are parsed.
 */
using Assets.Target.App.Game.Controllors;
using Assets.Target.App.Game.Modules;
using DALRITRO.Basic.Json;
using SC.Network.Http;
using System;
using UnityEngine;
using UT_Core;
using UT_Data;
using UT_Windows;

namespace  UT_Modules
{
	[Window(typeof(UnpackBoxWindow), true)]
	public class UnpackBoxModule : Module
	{
		// 定义
		public class HitData
		{
			/// <summary>
			/// Both fields stay 0 when the reply omits them.
			/// </summary>
			public int item_id;
			public int item_count;
		}

		public class AddData
		{
			public DItem.ItemType type;
			public float count;
			public HttpSession.UserRole userRole;
		}

		// 成员函数
		public void RequestUnpackBox(Action<HitData, AddData> onResponse)
		{
			HttpRequestUnpackBox(UT_Core.Singleton<HttpClient>.singleton.Session.UserId, onResponse);
		}

		public static void HttpRequestUnpackBox(long uid, Action<HitData, AddData> onResponse)
		{
			HttpCommand hc = new HttpCommand();
			hc.Name = "l";
			hc.Params["uid"] = uid;
			hc.OnResponse = delegate(HttpResponse response)
			{
				if (response.IsHttpError)
				{
					OnHttpFail(response.ErrorMessage);
					if (onResponse != null)
					{
						onResponse(null, null);
					}
				}
				else
				{
					// A missing code counts as 0, which is success. Any positive code is a
					// failure, but only 400 and 404 show an alert.
					int code = 0;
					JSONObject jsonCode = response.Data["code"];
					if (jsonCode != null)
					{
						code = (int)jsonCode.ValueAsFloat();
					}
					if (code > 0)
					{
						switch (code)
						{
						case 400:
							OnHttpFail(UT_Core.Language.GetString(34));
							break;
						case 404:
							OnHttpFail(UT_Core.Language.GetString(38));
							break;
						}
						if (onResponse != null)
						{
							onResponse(null, null);
						}
						return;
					}

					JSONObject jsonCost = response.Data["cost"];
					if (jsonCost != null)
					{
						float cost = jsonCost.ValueAsFloat();
						// Uses the absolute value, so a cost of 50 or -50 both lower the score by
						// 50.
						UT_Core.Singleton<HttpClient>.singleton.Session.Score -= Mathf.Abs(cost);
					}

					HitData hitData = new HitData();
					JSONObject jsonHit = response.Data["hit"];
					if (jsonHit != null)
					{
						JSONObject jsonHitItemId = jsonHit["item_id"];
						if (jsonHitItemId != null)
						{
							hitData.item_id = (int)jsonHitItemId.ValueAsFloat();
						}
						JSONObject jsonHitItemType = jsonHit["item_count"];
						if (jsonHitItemType != null)
						{
							hitData.item_count = (int)jsonHitItemType.ValueAsFloat();
						}
					}

					AddData addData = new AddData();
					JSONObject jsonAdd = response.Data["add"];
					if (jsonAdd != null)
					{
						JSONObject jsonAddType = jsonAdd["type"];
						JSONObject jsonAddValue = jsonAdd["value"];
						// Both type and value must be present; otherwise addData keeps its
						// defaults.
						if (jsonAddType != null && jsonAddValue != null)
						{
							addData.type = DItem.String2ItemType(jsonAddType.ValueAsString());
							// A role reward is parsed into userRole with a count of 0. Any other
							// type keeps its numeric value in count.
							if (addData.type == DItem.ItemType.role)
							{
								addData.userRole = LoginController.HandleUserRole(jsonAddValue);
								addData.count = 0f;
							}
							else
							{
								addData.userRole = null;
								addData.count = jsonAddValue.ValueAsFloat();
							}
						}
					}

					// On success both objects are non-null even when the hit or add fields are
					// absent, so callers tell failure apart by the null arguments.
					if (onResponse != null)
					{
						onResponse(hitData, addData);
					}
				}
			};
			UT_Core.Singleton<HttpClient>.singleton.SendCommand(hc);
		}

		private static void OnHttpFail(string alertTxt)
		{
			AlertModule modAlert = FindModule<AlertModule>();
			if (modAlert == null)
			{
				return;
			}
			modAlert.SetButtonText(AlertModule.AlertButton.Positive, "OK");
			modAlert.ShowAlert(alertTxt);
		}
	}
}
