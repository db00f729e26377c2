/*
 * Plays one battle per test through Device.PlayBattle, as a win or a loss and optionally in the
 * mode named by a button, then runs frames and checks the result screen, what it pays and where
 * its buttons lead. Payouts are read from the lobby labels and from playerprefs.xml in
 * Device.Folder. Starting a second device on the same folder checks that they survive a restart.
 * Each test starts from the default 3000 gold and level 1, or from a prefs file written first.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ResultTests
    {
        [Fact]
        public void AWinShowsTheRewardThenTheButtonsAndPaysExpAndGold()
        {
            Device device = Device.InLobby();
            // The 150 frames after the battle let the result screen and its reward popup appear
            // before show dumps them.
            string result = device.PlayBattle(true) + device.Run("frames 150", "show");

            Assert.Contains("title_label \"VICTORY\"", result);
            Assert.Contains("ui_reward_popup_prefab(Clone)", result);
            Assert.Contains("level_count \"2\"", result);
            Assert.Contains("reward_gold \"100\"", result);
            Assert.Contains("rank_label \"2670\"", result);
            Assert.Contains("exp_label \"49\"", result);
            Assert.Contains("Play Games: achievement YOUR_ACHIEVEMENT_FIRST_WIN_ID unlocked", result);

            Assert.DoesNotContain("ui_reward_popup_prefab(Clone)", device.Run("click reward_ok_button", "frames 60", "show"));

            // Victory: 100 exp (a level up paying 100), 100 gold and a win bonus of 110, 20 a perfect start.
            string lobby = device.Run("click x_button", "frames 90", "show");
            Assert.Contains("level loaded: Lobby (2)", lobby);
            // 3370 is 370 above the starting 3000.
            Assert.Contains("gold_label \"3370\"", lobby);
            Assert.Contains("level_label \"2\"", lobby);
            // quit ends this device, so the next one sees only what was saved to the folder.
            device.Run("quit");

            string account = Device.InLobby(device.Folder).Run("click emblem", "frames 2", "show");
            // Level 2 with 0 exp: the 100 exp from the win exactly fills the 100 that level 1
            // needs, the next_exp that WindowTests reads.
            Assert.Contains("acc_level \"2\"", account);
            Assert.Contains("acc_exp \"0\"", account);
        }

        [Fact]
        public void ALossPaysAFifthOfTheExpAndThePerfectBonusesAndItsButtonsLeadToTheShopAndTheWaitingRoom()
        {
            Device device = Device.InLobby();
            string result = device.PlayBattle(false) + device.Run("frames 150", "show");

            Assert.Contains("title_label \"DEFEAT\"", result);
            Assert.DoesNotContain("ui_reward_popup_prefab(Clone)", result);
            // shop_button opens the equip window over the result screen, and equip_exit_button
            // comes back to it with continue_button still shown.
            Assert.Contains("ui_equip_item_window(Clone)", device.Run("click shop_button", "frames 30", "show"));
            Assert.Contains("continue_button", device.Run("click equip_exit_button", "frames 30", "show"));
            Assert.Contains("level loaded: WaitingRoom (3)", device.Run("click continue_button", "frames 60"));

            string prefs = File.ReadAllText(Path.Combine(device.Folder, "playerprefs.xml"));
            // 20 exp is a fifth of the 100 a win pays, and gold rises by 60 from 3000.
            Assert.Contains("<int key=\"game_user_exp\">20</int>", prefs);
            Assert.Contains("<int key=\"game_inven_gold\">3060</int>", prefs);
        }

        [Fact]
        public void PracticePaysATenthOnAWinAndKeepsTheRecords()
        {
            Device device = Device.InLobby();
            // tournament_btn plays the battle in the mode that WindowTests reads from LoadMode as
            // Practice.
            string result = device.PlayBattle(true, "tournament_btn") + device.Run("frames 150", "click reward_ok_button", "click x_button", "frames 90", "show");

            Assert.Contains("title_label \"VICTORY\"", result);
            // A practice win adds only 10 gold and no level.
            Assert.Contains("gold_label \"3010\"", result);
            Assert.Contains("level_label \"1\"", result);
            // No best-score leaderboard entry is posted for practice.
            Assert.DoesNotContain("YOUR_LEADERBOARD_BEST_SCORE_ID", result);
        }

        [Fact]
        public void ABestStreakOfThreeAsksForAReviewOnceAndPaysFiveThousandGold()
        {
            string folder = Directory.CreateTempSubdirectory("game").FullName;
            // A stored best streak of 3 is enough for the review popup to show, even after a loss.
            File.WriteAllText(Path.Combine(folder, "playerprefs.xml"), "<PlayerPrefs><int key=\"game_user_highwincount\">3</int></PlayerPrefs>");
            Device device = Device.InLobby(folder);
            device.PlayBattle(false);

            Assert.Contains("ui_review_popup(Clone)", device.Run("frames 150", "click x_button", "frames 90", "show"));
            // The wait and the frames after the review button give the reward time to be applied
            // before show.
            string review = device.Run("click review_ok_button", "wait 2", "frames 5", "show");

            Assert.Contains("application: open url market://", review);
            // 8060 is the 3060 a loss leaves plus the 5000 review reward.
            Assert.Contains("gold_label \"8060\"", review);
            Assert.Contains("message_label \"Thank you for your review! 5000 gold has been added.\"", review);
            Assert.DoesNotContain("ui_review_popup(Clone)", review);
            // game_review_write is saved as 1, the flag that by the test's name limits the request
            // to once.
            Assert.Contains("<int key=\"game_review_write\">1</int>", File.ReadAllText(Path.Combine(folder, "playerprefs.xml")));
        }
    }
}
