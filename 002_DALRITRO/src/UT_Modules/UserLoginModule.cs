using Assets.Target.App.Game.Controllors;
using DALRITRO.Basic.Json;
using SC.Network.Http;
using UnityEngine;
using UT_Core;
using UT_Data;
using UT_Windows;

namespace UT_Modules
{  
    // 类[UserLoginModule]

	[Window(typeof(UserLoginWindow), true)]
	public class UserLoginModule : Module
    {
    }
}
