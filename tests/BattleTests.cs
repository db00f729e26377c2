/*
 * Drives the game through a Device that boots logged in at the lobby, feeds it typed lines and
 * asserts on the text it prints. Each test builds its own Device, so statics and PlayerPrefs start
 * fresh every time. PlayBattle plays a battle through to the result screen, and the per-round
 * lines it prints are matched with regular expressions that allow a range of damage. The
 * critical-hit test first reaches the waiting room, then uses reflection to set the rival's
 * critical rate through the game's SceneManager and works out the expected damage before the
 * battle is played.
 */
using System.Reflection;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        [Fact]
        public void WaitingRoomFindsTheRivalAndCountsDownToTheBattle()
        {
            Device device = Device.InLobby();
            string room = device.Run("click challenge_btn", "click hero_battle_btn", "frames 60", "show");

            Assert.Contains("level loaded: WaitingRoom (3)", room);
            Assert.Contains("state: WaitingRoomGameState", room);
            Assert.Contains("rival_name \"Squire Bran\"", room);
            // Either 19 or 20 is accepted, so the check does not depend on exactly when the
            // countdown ticks during the 60 frames.
            Assert.Matches("count_label \"(19|20)\"", room);
            Assert.Contains("rival_spawn/empire_knight02(Clone)", room);

            Assert.Contains("level loaded: Battle (4)", device.Run("wait 20", "frames 10"));
        }

        [Fact]
        public void StrikesWinTheBattleOverThreeRounds()
        {
            string battle = Device.InLobby().PlayBattle(true);

            Assert.Contains("boost_label [perfectstart]", battle);
            Assert.Matches("ui_battle_spur_image\\(Clone\\) \\[(bad|good|perfect)\\]", battle);
            Assert.Matches("round 1: player deals [1-9][0-9]*, rival deals 2[0-9], hp [0-9]+ : [0-9]+, Draw\n", battle);
            Assert.Matches("round 2: player deals [1-9][0-9]*, .*, Draw\n", battle);
            Assert.Matches("round 3: player deals [1-9][0-9]*, .*, Victory\n", battle);
            Assert.Contains("sound: play sound/bgm_victory (loop)", battle);
            Assert.Contains("achievement ACHIEVEMENT_ID_PERFECT_BOOST unlocked", battle);
            Assert.DoesNotContain("exception", battle);
        }

        [Fact]
        public void MissedStrikesDealNothingAndLoseTheBattle()
        {
            string battle = Device.InLobby().PlayBattle(false, boost: false);

            // With strike false, every player line deals 0, so the pattern fixes the rival's hp at
            // its full 120.
            Assert.Matches("round 1: player deals 0, rival deals 2[0-9], hp [0-9]+ : 120, DrawDefeat\n", battle);
            Assert.Matches("round 3: player deals 0, .*, Defeat\n", battle);
            Assert.Contains("sound: play sound/bgm_defeat (loop)", battle);
            // With boost false the perfect-start window is never tapped, so this achievement must
            // not be unlocked.
            Assert.DoesNotContain("PERFECT_BOOST", battle);
        }

        [Fact]
        public void APerfectAimThatBeatsTheDodgeIsACriticalHit()
        {
            Device device = Device.InLobby();
            device.Run("click challenge_btn", "click hero_battle_btn", "frames 60");

            // The rival's aims are always perfect; give it a certain critical.
            object scene = device.Static("SceneManager", "instance");
            object player = Component(scene, "PlayerObject", "Ability");
            object rival = Component(scene, "RivalObject", "Ability");
            rival.GetType().GetField("inherentCriticalRate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rival, 1f);
            // The expected critical is this difference times 1.5, rounded by Math.Round on a
            // double, which rounds halves to even: a difference of 15 gives 22.5, which is
            // expected as 22.
            float damage = (float)rival.GetType().GetProperty("CurAtkDamage").GetValue(rival) - (float)player.GetType().GetProperty("CurAtkDefense").GetValue(player);

            // A null mode starts from the waiting room already reached above, and strike false
            // means the player never attacks.
            string battle = device.PlayBattle(false, null);

            Assert.Contains("round 1: player deals 0, rival deals " + System.Math.Round(damage * 1.5f) + " (critical)", battle);
        }

        static object Component(object scene, string holder, string component)
        {
            // Reads the named GameObject property of the scene manager, then calls its
            // GetComponent(string) overload by reflection.
            object go = scene.GetType().GetProperty(holder).GetValue(scene);
            return go.GetType().GetMethod("GetComponent", new[] { typeof(string) }).Invoke(go, new object[] { component });
        }
    }
}
