/*
 * Opens each lobby window from its button, checks its content, and checks that closing it returns
 * to the lobby. The account window's nickname change must also show on the lobby label. Settings
 * toggles must be read back by a new device on the same folder. The top bar opens Play Games
 * screens and the quit dialog, and mode select either closes or loads the waiting room, with the
 * chosen mode read through reflection on SceneManager.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class WindowTests
    {
        [Fact]
        public void AccountWindowShowsThePlayerAndChangesTheNicknameEverywhere()
        {
            Device device = Device.InLobby();
            string window = device.Run("click emblem", "frames 2", "show");
            Assert.Contains("class_name \"Empire Knight\"", window);
            // At level 1 the next level needs 100 exp.
            Assert.Contains("next_exp \"100\"", window);

            string renamed = device.Run("click change_nick_btn", "click nick_next_button", "click nick_ok_button", "show");
            // The new name is Knight followed by digits; when there is no match Groups[1].Value is
            // empty, which the NotEqual check catches.
            string nick = Regex.Match(renamed, "nick_name \"(Knight\\d+)\"").Groups[1].Value;
            Assert.NotEqual("", nick);
            // The same name must appear on the lobby label.
            Assert.Contains("nick_label \"" + nick + "\"", renamed);

            Assert.Contains("message_label", device.Run("click battle_message_btn", "frames 2", "show"));
            // Sound starts On, the value the settings test switches Off.
            Assert.Contains("sound_label \"On\"", device.Run("click message_close_button", "click account_setting_btn", "frames 2", "show"));
            string closed = device.Run("click setting_close_button", "click account_exit_btn", "show");
            // Both the settings popup and the account window must be gone after their close
            // buttons.
            Assert.DoesNotContain("ui_setting_popup", closed);
            Assert.DoesNotContain("ui_lobby_player_battle_info_center_prefab", closed);
        }

        [Fact]
        public void SettingsAreAppliedSavedAndBackAfterARestart()
        {
            Device device = Device.InLobby();
            // Each setting is pressed once: sound off, volume down one step, control switched and
            // vibration off.
            string set = device.Run("click setting_btn", "click sound_button", "click volume_down_button", "click control_button", "click vibrate_button", "show");
            Assert.Contains("sound: muted", set);
            device.Run("click setting_close_button", "quit");

            string again = Device.InLobby(device.Folder).Run("click setting_btn", "frames 2", "show");
            Assert.Contains("sound_label \"Off\"", again);
            // One volume_down press gives 90%.
            Assert.Contains("volume_label \"90%\"", again);
            Assert.Contains("control_label \"Touch\"", again);
            Assert.Contains("vibrate_label \"Off\"", again);
        }

        [Fact]
        public void RankWindowListsTheRanksAndExitReturnsToTheLobby()
        {
            Device device = Device.InLobby();
            string rank = device.Run("click league_btn", "frames 2", "show");
            // A new player has 0 rank points.
            Assert.Contains("cur_rank_point \"0\"", rank);
            Assert.Contains("rank_num \"30\"", rank);
            // The "league_btn [" entry is absent from show while the rank window is open and comes
            // back after exit.
            Assert.DoesNotContain("league_btn [", rank);

            string lobby = device.Run("click rank_exit_button", "show");
            Assert.DoesNotContain("ui_rank_window_prefab", lobby);
            Assert.Contains("league_btn [", lobby);
        }

        [Fact]
        public void TopBarShowsPlayGamesScreensAndAsksBeforeQuitting()
        {
            Device device = Device.InLobby();
            // These buttons only log the Play Games screens, so no show is needed.
            Assert.Contains("Play Games: leaderboard screen shown", device.Run("click rank_btn"));
            Assert.Contains("Play Games: achievements screen shown", device.Run("click achievement_btn"));
            Assert.Contains("title_label \"Quit\"", device.Run("click exit_btn", "show"));
            Assert.Contains("application: quit", device.Run("click ok_button"));
        }

        [Fact]
        public void ModeSelectClosesOrLoadsTheWaitingRoomInTheChosenMode()
        {
            Device device = Device.InLobby();
            Assert.Contains("victories_count", device.Run("click challenge_btn", "show"));
            Assert.DoesNotContain("ui_lobby_modeselect_center_prefab", device.Run("click title_close_button", "show"));

            // challenge_btn reopens mode select and tournament_btn loads the waiting room.
            string waiting = device.Run("click challenge_btn", "click tournament_btn", "frames 60");
            // Device.Static fetches SceneManager's instance by name, and reflection reads its
            // LoadMode; if the property is missing, GetProperty returns null and the test fails
            // with an exception.
            object scene = device.Static("SceneManager", "instance");
            Assert.Contains("level loaded: WaitingRoom (3)", waiting);
            Assert.Equal("Practice", scene.GetType().GetProperty("LoadMode").GetValue(scene).ToString());
        }
    }
}
