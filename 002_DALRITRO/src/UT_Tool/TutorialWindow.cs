/*
 * Debug window with two tall buttons that call TutorialModule.HttpSetTutorialStage with the
 * session's user ID: stage 0 to open the tutorial, 3080102 to close it.
 */
using UnityEngine;
using UT_Core;
using UT_Modules;
using UT_UI;
using SC.Network;
using SC.Network.Http;

namespace UT_Tool
{
	public class TutorialWindow : UIWindow
	{
		protected override void OnRender(int nID)
		{
			base.OnRender(nID);
			if (GUILayout.Button("打开新手教程", GUILayout.Height(100f)))
			{
				TutorialModule.HttpSetTutorialStage(true, Singleton<HttpClient>.singleton.Session.UserId, 0, string.Empty);
			}

			if (GUILayout.Button("关闭新手教程", GUILayout.Height(100f)))
			{
				TutorialModule.HttpSetTutorialStage(true, Singleton<HttpClient>.singleton.Session.UserId, 3080102, string.Empty);
			}
		}
	}
}
