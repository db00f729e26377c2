/*
 * Checks the lobby a fresh player reaches and that saved progress is read back at start. The first
 * test reads the text returned by Device.Run for the default nickname, gold and level and the five
 * menu buttons. It then taps to switch the knight to its emote animation and back to idle, and
 * uses Escape's quit dialog, where cancel keeps the device running and ok ends it. The second test
 * writes a preferences file into a new folder before the lobby is built from it.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        [Fact]
        public void LobbyShowsThePlayerEmotesOnATapAndAsksBeforeQuitting()
        {
            // InLobby without a folder gives a new player: 3000 gold, nickname Knight and level 1
            // are the defaults the other tests start from.
            Device device = Device.InLobby();
            string lobby = device.Run("show");
            Assert.Contains("gold_label \"3000\"", lobby);
            Assert.Contains("nick_label \"Knight\"", lobby);
            Assert.Contains("level_label \"1\"", lobby);
            foreach (string button in new[] { "league_btn", "armor_shop_btn", "friends_btn", "item_shop_btn", "challenge_btn" })
            {
                Assert.Contains(button, lobby);
            }

            // The frame counts set how far the emote has run when show is taken: it is playing
            // after 5 frames and back to idle after 80 more.
            Assert.Contains("empire_knight01(Clone): anim_empire_knight_emotion", device.Run("tap", "frames 5", "show"));
            Assert.Contains("empire_knight01(Clone): anim_empire_knight_idle", device.Run("frames 80", "show"));

            Assert.Contains("title_label \"Quit\"", device.Run("key Escape", "show"));
            Assert.DoesNotContain("ui_message_box", device.Run("click cancel_button", "show"));
            Assert.True(device.Running);

            // Escape reopens the dialog, and this time ok quits, so Running turns false.
            Assert.Contains("application: quit", device.Run("key Escape", "click ok_button"));
            Assert.False(device.Running);
        }

        [Fact]
        public void SavedProgressComesBackAtTheNextStart()
        {
            string folder = Directory.CreateTempSubdirectory("game").FullName;
            File.WriteAllText(Path.Combine(folder, "playerprefs.xml"),
                "<PlayerPrefs><string key=\"game_user_nick\">Lancelot</string><int key=\"game_user_level\">5</int>" +
                "<int key=\"game_inven_gold\">1234</int><string key=\"game_inven_items\">0=1,1=1,2=1,3=1,1=2</string></PlayerPrefs>");

            // The values written above must replace the defaults 3000, Knight and 1.
            string lobby = Device.InLobby(folder).Run("show");

            Assert.Contains("nick_label \"Lancelot\"", lobby);
            Assert.Contains("level_label \"5\"", lobby);
            Assert.Contains("gold_label \"1234\"", lobby);
        }
    }
}
