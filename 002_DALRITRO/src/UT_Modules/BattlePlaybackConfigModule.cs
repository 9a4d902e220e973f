/*
 * Binds BattlePlaybackConfigWindow through the Window attribute and adds no behaviour of its own.
 */
using UnityEngine;
using UT_Core;
using UT_Windows;

namespace UT_Modules
{
    [Window(typeof(BattlePlaybackConfigWindow))]
    public class BattlePlaybackConfigModule : Module
    {
        public BattlePlaybackConfigModule()
        {

        }
    }
}
