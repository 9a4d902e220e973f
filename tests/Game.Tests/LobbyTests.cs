/*
 * Drives the lobby through LobbyGame as a player would. Each test starts a game for a fresh server
 * user whose fields the setup delegate sets, then clicks window paths and reads their texts. Until
 * waits wherever the answer comes from the server. Results are compared on both the server's
 * HttpUser and the client's HttpSession. Session reads the HTTP client's singleton on each use, so
 * it always belongs to the game currently running.
 */
using System.Linq;
using GameServer;
using SC.Network.Http;
using UT_Modules;
using UT_Windows;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests : WorldTest
    {
        const string Lobby = "GameLobbyWindow/";
        const string Alert = "AlertWindow/txt_content";

        static HttpSession Session { get { return HttpClient.singleton.Session; } }

        [Fact]
        public void LobbyShowsTheProfileAndTheMapSlots()
        {
            // Points show as trophies, Score as coins and Rainbow as the mark count.
            using (LobbyGame game = new LobbyGame("ann", u => { u.Points = 120; u.Score = 150; u.Rainbow = 30; }))
            {
                Assert.Equal("ann", game.Text(Lobby + "layer_user/txt_name"));
                Assert.Equal("120", game.Text(Lobby + "layer_trophy/txt_trophy"));
                Assert.Equal("150", game.Text(Lobby + "layer_resources/txt_coin"));
                Assert.Equal("30", game.Text(Lobby + "layer_resources/txt_mark"));
                Assert.Equal(2, Session.UserMaps.Length);
                // The first map slot shows the user's 0 coins against 200.
                Assert.Equal("0/200", game.Text(Lobby + "layer_matchMap/layer_map/layer_mapPos/pos_0/txt_coin"));

                // The FAQ button opens the Helpshift FAQ tagged with the lobby's module.
                game.Click(Lobby + "layer_user/btn_FAQ");
                // Last takes the most recent entry, so earlier openings do not matter.
                Assert.Equal("faq:GameLobbyModule", Helpshift.HelpshiftSdk.GetInstance().Opened.Last());
            }
        }

        [Fact]
        public void RenameTakesLettersAndDigitsUpToTwelve()
        {
            using (LobbyGame game = new LobbyGame("bob"))
            {
                // Logging a second user in as "taken" puts that name in use on the server.
                game.Server.Users.Login("taken");
                game.Click(Lobby + "layer_user/btn_bg");
                game.Until(() => game.Active("ChangeNicknameWindow/btn_ok"));

                game.Type("ChangeNicknameWindow/input_name", "bad name");
                game.Click("ChangeNicknameWindow/btn_ok");
                // The space is rejected on the client, so the alert is read at once; the taken
                // name below needs Until because the server decides it.
                Assert.StartsWith("The name you entered contains an illegal character", game.Text(Alert));

                game.Type("ChangeNicknameWindow/input_name", "taken");
                game.Click("ChangeNicknameWindow/btn_ok");
                game.Until(() => game.Text(Alert) == "The name has been used, please try again.");
                // The alert is closed before the next try.
                game.Click("AlertWindow/btn_positive");

                // The field holds twelve characters at most.
                game.Type("ChangeNicknameWindow/input_name", "Bobby2345678X");
                // "Bobby2345678X" has thirteen characters; the field keeps twelve, and the
                // server's nickname matches, so the cut name is what was sent.
                game.Click("ChangeNicknameWindow/btn_ok");
                game.Until(() => !game.Active("ChangeNicknameWindow"));
                Assert.Equal("Bobby2345678", game.Text(Lobby + "layer_user/txt_name"));
                Assert.Equal("Bobby2345678", game.User.Nickname);
            }
        }

        [Fact]
        public void RoleUpgradeSpendsRainbowAndStopsWhenShort()
        {
            using (LobbyGame game = new LobbyGame("cid", u => u.Rainbow = 150))
            {
                // This is the server's own role object, so its AttackLevel follows server-side
                // changes.
                HttpRole role = game.User.Roles[0];
                game.Click(Lobby + "layer_switch/btn_selectRole");
                game.Click(Lobby + "layer_selectRole/sv_role/item_0/btn_bg");
                game.Until(() => game.Active("RoleUpgradeWindow/btn_attack"));
                game.Click("RoleUpgradeWindow/btn_attack");
                game.Click("RoleUpgradeWindow/layer_up/btn_on");
                game.Until(() => Session.UserRoles[role.Id].AttackLevel == 2);
                Assert.Equal(2, role.AttackLevel);
                // 150 falling to 50 means level 2 costs 100.
                Assert.Equal(50f, game.User.Rainbow);
                Assert.Equal(50f, Session.Rainbow);
                Assert.Equal("50", game.Text(Lobby + "layer_resources/txt_mark"));

                // Level 3 costs 200: the window offers no upgrade, and the server refuses one.
                Assert.False(game.Active("RoleUpgradeWindow/layer_up/btn_on"));
                Assert.True(game.Active("RoleUpgradeWindow/layer_up/btn_off"));
                // The request is sent directly, bypassing the disabled button, to check that the
                // server itself refuses level 3 when only 50 remain.
                RoleUpgradeModule.HttpRequestRoleUpgrade(Session.UserId, role.Id, RoleUpgradeWindow.UpgradeState.Attack, 3, null);
                game.Until(() => game.Active("AlertWindow"));
                Assert.Equal("You do not have enough to pay for that.", game.Text(Alert));
                Assert.Equal(2, role.AttackLevel);
                Assert.Equal(50f, game.User.Rainbow);
            }
        }

        [Fact]
        public void UnpackingABoxCostsCoinsAndShowsTheReward()
        {
            using (LobbyGame game = new LobbyGame("dee", u => u.Score = 150))
            {
                game.Click(Lobby + "layer_switch/btn_selectRole");
                game.Click(Lobby + "layer_box/btn_unpack/btn_unlock");
                game.Until(() => game.Active("UnpackBoxWindow"));
                // Taps on the mask open the fallen box, pass the reward, then close the window.
                string reward = null;
                // At most eight taps, each after 45 frames so the animation can settle. The reward
                // is read from the item count or recorded as "hero" when a role image shows.
                for (int tap = 0; tap < 8 && game.Active("UnpackBoxWindow"); tap++)
                {
                    game.Frames(45);
                    if (game.Active("UnpackBoxWindow/layer_item")) reward = game.Text("UnpackBoxWindow/layer_item/img_item/txt_num");
                    else if (game.Active("UnpackBoxWindow/layer_box/rimg_role")) reward = "hero";
                    if (game.Active("UnpackBoxWindow")) game.Click("UnpackBoxWindow/btn_mask");
                }
                Assert.False(game.Active("UnpackBoxWindow"));
                Assert.NotNull(reward);
                // Whatever the reward, the session must agree with the server on coins, rainbow,
                // points and roles.
                Assert.Equal(game.User.Score, Session.Score);
                Assert.Equal(game.User.Rainbow, Session.Rainbow);
                Assert.Equal(game.User.Points, Session.Points);
                Assert.Equal(game.User.Roles.Count, Session.UserRoles.Count);

                // Under 100 coins the box stays locked, and the server refuses it.
                game.User.Score = Session.Score = 50;
                game.Click(Lobby + "layer_switch/btn_matchMap");
                game.Click(Lobby + "layer_switch/btn_selectRole");
                Assert.False(game.Active(Lobby + "layer_box/btn_unpack/btn_unlock"));
                UnpackBoxModule.HttpRequestUnpackBox(Session.UserId, null);
                game.Until(() => game.Active("AlertWindow"));
                Assert.Equal("You do not have enough to pay for that.", game.Text(Alert));
                Assert.Equal(50f, game.User.Score);
            }
        }

        [Fact]
        public void RankListsTheServersUsersByPoints()
        {
            using (LobbyGame game = new LobbyGame("eve", u => u.Points = 300))
            {
                // Logging in new names adds them to the server with their points, so the rank
                // holds three users.
                game.Server.Users.Login("fay").Points = 500;
                game.Server.Users.Login("gus").Points = 10;
                game.Click(Lobby + "layer_trophy/btn_bg");
                const string Content = "RankWindow/client/table/rank/list/Viewport/Content/";
                game.Until(() => game.Find(Content + "gus") != null);
                // Rows are found by user name and read as rank, name and points, which must come
                // in descending order of points.
                Assert.Equal(new[] { "1 fay 500", "2 eve 300", "3 gus 10" },
                    new[] { "fay", "eve", "gus" }.Select(n => string.Join(" ", game.Text(Content + n + "/rank"), game.Text(Content + n + "/Name"), game.Text(Content + n + "/Number"))));
                // The player's own rank, 2, matches its place between fay and gus.
                Assert.Equal("2", game.Text("RankWindow/client/rank/Value"));
                // At exactly a title's score (300) the list and the own record show the same title.
                Assert.Equal(game.Find(Content + "eve/Image").GetComponent<UnityEngine.UI.Image>().sprite.name,
                    game.Find("RankWindow/client/record/Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
            }
        }
    }
}
