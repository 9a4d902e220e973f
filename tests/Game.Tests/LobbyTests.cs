using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        [Fact]
        public void LobbyShowsTheProfileAndTheMapSlots()
        {
            using (LobbyGame game = new LobbyGame("ann", u => { u.Points = 120; u.Score = 150; u.Rainbow = 30; }))
            {
                game.Frames(3);
                Assert.Equal("ann", game.Text("GameLobbyWindow/layer_user/txt_name"));
                Assert.Equal("120", game.Text("GameLobbyWindow/layer_trophy/txt_trophy"));
                Assert.Equal("150", game.Text("GameLobbyWindow/layer_resources/txt_coin"));
                Assert.Equal("30", game.Text("GameLobbyWindow/layer_resources/txt_mark"));
                Assert.Equal("0/200", game.Text("GameLobbyWindow/layer_matchMap/layer_map/layer_mapPos/pos_0/txt_coin"));
            }
        }
    }
}
