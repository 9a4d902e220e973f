using System.Collections.Generic;
using UnityEngine;
using UT_Core;
using com.chameleon.moba.entitys;

namespace Assets.Target.App.Game.Windows
{
    /// <summary>
    /// The battle's loading screen: one header a player, the red side under layer_red and the blue
    /// under layer_blue (item0, item1, ...), each with the hero's head, the player's name, a mark
    /// for the player's own header and one that shows once the player has loaded.
    /// </summary>
    public class BatllePrepareWindow : Window
    {
        private const string ITEM_PATH = "layer_{0}/item{1}";
        private const string BUNDLE_NAME = "texture/over.assetbundle";

        private Dictionary<int, string> mUserItems = new Dictionary<int, string>();

        public BatllePrepareWindow() { }

        public void InitWithUsers(List<MMO_User> users, MMO_User myself)
        {
            mUserItems.Clear();
            int red = 0;
            int blue = 0;
            foreach (MMO_User user in users)
            {
                bool isRed = user.getFaction() == Faction.Red;
                string path = string.Format(ITEM_PATH, isRed ? "red" : "blue", isRed ? red++ : blue++);
                ShowNode(path);
                SetText(path + "/txt_name", user.DisplayName);
                // The avatar is the hero's profession.
                SetImage(path + "/img_head", BUNDLE_NAME, string.Format("stage2_head_{0}", user.getAvatar()), false);
                GetGameObject(path + "/img_self").SetActive(myself != null && user.getId() == myself.getId());
                HideNode(path + "/img_loaded");
                mUserItems[user.getId()] = path;
            }
        }

        public void SetUserHeaderAsLoaded(int userId)
        {
            string path;
            if (mUserItems.TryGetValue(userId, out path))
            {
                ShowNode(path + "/img_loaded");
            }
        }
    }
}
