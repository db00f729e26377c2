/*
 * Starts a device without the lobby shortcut to follow the boot sequence. The first test runs 60
 * frames. It checks that eleven data tables under docs/tables load, the startup state gives way to
 * the login level and state with its music and Login button, and no error or exception is logged.
 * The second presses that button and checks sign-in, the loading overlay, and the lobby with its
 * banner, music and idle knight and horse.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheTablesAndLandsOnTheLoginLevel()
        {
            Device device = new Device();
            string output = device.Run("frames 60", "show");

            foreach (string table in new[] { "config/ConfigData", "audio/AudioData", "string/UIString", "share/LevelSystemData", "item/ArmorData",
                "item/HelmetData", "item/WeaponData", "item/MountData", "char/CharData", "char/NpcData", "share/GameSystemData" })
            {
                // Each table name is appended to docs/tables/ and must appear in a load line.
                Assert.Contains("text asset loaded: docs/tables/" + table, output);
            }
            Assert.Contains("state: StartupGameState", output);
            Assert.Contains("level loaded: Login (1)", output);
            Assert.Contains("sound: play sound/bgm_login (loop)", output);
            Assert.Contains("state: LoginGameState", output);
            Assert.Contains("gui buttons: Login", output);
            Assert.DoesNotContain("error", output);
            Assert.DoesNotContain("exception", output);
        }

        [Fact]
        public void LoginSignsInBuildsThePlayerAndLoadsTheLobby()
        {
            Device device = new Device();
            // Showing after only 5 frames catches the loading overlay before the lobby replaces
            // it, and the next 90 frames run on to the lobby.
            string loading = device.Run("gui Login", "frames 5", "show");
            string output = loading + device.Run("frames 90", "show");

            Assert.Contains("waiting popup shown", output);
            Assert.Contains("Play Games: signed in", output);
            Assert.Contains("ui_loading_bottom_prefab(Clone)", loading);
            Assert.Contains("\"Loading...\"", loading);
            Assert.Contains("level loaded: Lobby (2)", output);
            Assert.Contains("ad: banner shown", output);
            Assert.Contains("sound: play sound/bgm_lobby (loop)", output);
            Assert.Contains("state: LobbyGameState", output);
            // The horse and the knight are both spawned under player_spawn and play the idle
            // animation.
            Assert.Contains("player_spawn/empire_horse01(Clone): anim_empire_knight_idle", output);
            Assert.Contains("player_spawn/empire_knight01(Clone): anim_empire_knight_idle", output);
            Assert.DoesNotContain("exception", output);
        }
    }
}
