/*
 * Connects the game to Google Play Games through Unity's Social API: signing in, opening the
 * built-in leaderboard and achievement screens, unlocking achievements and posting scores.
 * Leaderboard and Achievements are local caches keyed by service id and persisted to PlayerPrefs
 * as comma-separated id=value pairs; GooglePlayManager checks them before reporting, so an
 * achievement already unlocked or a score not above the cached best is not sent again. A cache
 * entry changes only in the success callback of a report. Initialize creates and loads both caches
 * and must run before any unlock or post call.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using CyvaNor.Pattern;

/// <summary>
/// 数据排行
/// </summary>
public sealed class Leaderboard
{
    // 进度数据保存到本地，保存格式：xx=value,yy=value
    const string PlayerPrefsKey = "game_progress_leaderboards";

    // 获胜排名(上陆的地点) -> 当前级数的BOSS胜利场数
    public static string winRankingId = "YOUR_LEADERBOARD_WIN_RANKING_ID"; // 【获胜排名】(新进度 - 自定义 - 类似FF的奖杯系统)

    // 最佳成绩 -> 累计胜利走过多少台
    public static string bestScoreId = "YOUR_LEADERBOARD_BEST_SCORE_ID"; // 【最佳成绩】(新进度 - 自定义 - 类似FF的奖杯系统)

    // 完美成绩 -> 累计完美胜利走过多少台
    public static string perfectScoreId = "YOUR_LEADERBOARD_PERFECT_SCORE_ID"; // 【完美成绩】(新进度 - 自定义 - 类似FF的奖杯系统)

    // 金币获得 -> 在关卡中获得金币总量
    public static string totalGoldIncomeId = "YOUR_LEADERBOARD_TOTAL_GOLD_INCOME_ID"; // 【金币获得】(新进度 - 自定义 - 类似FF的奖杯系统)

    /// <summary>
    /// 排行项
    /// </summary>
    public Dictionary<string, long> leaderItems = new Dictionary<string, long>();

    /// <summary>
    /// 获取条目
    /// </summary>
    public long GetItem(string id)
    {
        // Ids never set read as 0, so the first post of any positive score is sent.
        if (!leaderItems.ContainsKey(id))
        {
            return 0;
        }
        return leaderItems[id];
    }

    /// <summary>
    /// 设置条目
    /// </summary>
    public void SetItem(string id, long value)
    {
        // Inserts 0 for a new id and then overwrites it, so after the call the stored value is
        // always value.
        if (!leaderItems.ContainsKey(id))
        {
            leaderItems.Add(id, 0);
        }
        if (leaderItems[id] != value)
        {
            leaderItems[id] = value;
        }
    }

    /// <summary>
    /// 清理所有条目
    /// </summary>
    public void ClearItems()
    {
        if (leaderItems.Count > 0)
        {
            leaderItems.Clear();
        }
    }

    /// <summary>
    /// 从磁盘加载数据
    /// </summary>
    public void LoadFromDisk()
    {
        // An empty or whitespace-only string leaves the dictionary unchanged.
        string data = PlayerPrefs.GetString(PlayerPrefsKey, string.Empty);
        if ((data == null) || (data.Trim().Length == 0))
        {
            return;
        }
        string[] entries = data.Split(',');
        for (int i = 0; i < entries.Length; ++i)
        {
            string[] tokens = entries[i].Split('=');
            // Entries must split into exactly two parts; one with no '=' or more than one is
            // skipped, so ids must not contain ',' or '='.
            if (tokens.Length == 2)
            {
                string id = tokens[0];
                // A non-numeric value makes Convert.ToInt64 throw FormatException, and an id
                // already present, repeated in the string or left from an earlier load, makes Add
                // throw ArgumentException.
                long value = Convert.ToInt64(tokens[1]);
                leaderItems.Add(id, value);
            }
        }
    }

    /// <summary>
    /// 保存进度数据到磁盘
    /// </summary>
    public void SaveToDisk()
    {
        // With no entries nothing is written, so the previously saved string stays in PlayerPrefs.
        if (leaderItems.Count == 0)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        int iter = 0;
        foreach(KeyValuePair<string, long> pair in leaderItems)
        {
            // A comma follows every pair but the last, e.g. {a:3, b:5} is saved as a=3,b=5; pair
            // order follows dictionary enumeration, which loading does not depend on.
            builder.Append(pair.Key).Append('=').Append(pair.Value);
            if (++iter < leaderItems.Count)
                builder.Append(',');
        }
        PlayerPrefs.SetString(PlayerPrefsKey, builder.ToString());
    }
}

/// <summary>
/// 成就系统
/// </summary>
public sealed class Achievements
{
    // 进度数据保存到本地，保存格式：xx=value,yy=value
    const string PlayerPrefsKey = "game_progress_achievements";

    // 成就ID

    // 获胜成就
    public const string first_win = "YOUR_ACHIEVEMENT_FIRST_WIN_ID"; // 【新的起点】首场胜利
    public const string first_item_purchased = "YOUR_ACHIEVEMENT_FIRST_ITEM_PURCHASED_ID"; // 【购物达人】第一件道具购买
    public const string complete_hits = "YOUR_ACHIEVEMENT_COMPLETE_HITS_ID"; // 【完美YESNO】调整频率保持完美节奏
    public const string excellent_racing = "YOUR_ACHIEVEMENT_EXCELLENT_RACING_ID"; // 【完美赛车】赛车得分大于等于50
    public const string perfect_breathing = "YOUR_ACHIEVEMENT_PERFECT_BREATHING_ID"; // 【完美呼吸】呼吸得分大于等于50
    public const string outstanding_victory = "YOUR_ACHIEVEMENT_OUTSTANDING_VICTORY_ID"; // 【出色胜利】第4台完美胜利
    public const string bloody_scythe = "YOUR_ACHIEVEMENT_BLOODY_SCYTHE_ID"; // 【血腥镰刀】第10台完美胜利
    public const string hall_of_jewelery = "YOUR_ACHIEVEMENT_HALL_OF_JEWELERY_ID"; // 【大厅宝石】第7台完美胜利
    public const string fatal_victory = "YOUR_ACHIEVEMENT_FATAL_VICTORY_ID"; // 【致命胜利】第19台完美胜利
    public const string last_chivalry = "YOUR_ACHIEVEMENT_LAST_CHIVALRY_ID"; // 【最后大骑士】第25台完美胜利
    public const string enchanted_stone = "YOUR_ACHIEVEMENT_ENCHANTED_STONE_ID"; // 【魔法石】第27台完美胜利
    public const string sword_of_the_lake = "YOUR_ACHIEVEMENT_SWORD_OF_THE_LAKE_ID"; // 【湖中剑】第29台完美胜利
    public const string battle_of_glory = "YOUR_ACHIEVEMENT_BATTLE_OF_GLORY_ID"; // 【优雅之战】第30台完美胜利

    // 完美胜利数量
    public const string bronze_medal = "YOUR_ACHIEVEMENT_BRONZE_MEDAL_ID";
    public const string silver_medal = "YOUR_ACHIEVEMENT_SILVER_MEDAL_ID";
    public const string golden_medal = "YOUR_ACHIEVEMENT_GOLDEN_MEDAL_ID";
    public const string crystal_medal = "YOUR_ACHIEVEMENT_CRYSTAL_MEDAL_ID";
    public const string skull_medal = "YOUR_ACHIEVEMENT_SKULL_MEDAL_ID";
    public const string royal_golden_cross = "YOUR_ACHIEVEMENT_ROYAL_GOLDEN_CROSS_ID";
    public const string medal_of_honor = "YOUR_ACHIEVEMENT_MEDAL_OF_HONOR_ID";

    // 等阶挑战
    public const string the_order_of_the_warrior = "YOUR_ACHIEVEMENT_ORDER_OF_THE_WARRIOR_ID"; // 【武士道】
    public const string the_order_of_the_batttle = "YOUR_ACHIEVEMENT_ORDER_OF_THE_BATTLE_ID"; // 【战士会】
    public const string the_order_of_the_empire = "YOUR_ACHIEVEMENT_ORDER_OF_THE_EMPIRE_ID"; // 【帝国骑士】
    public const string royal_knights_and_dames = "YOUR_ACHIEVEMENT_ROYAL_KNIGHTS_AND_DAMES_ID"; // 【皇家骑士】

    /// <summary>
    /// 成就条目
    /// </summary>
    public Dictionary<string, int> achieveItems = new Dictionary<string, int>();

    /// <summary>
    /// 获取条目
    /// </summary>
    public int GetItem(string id)
    {
        // An unlocked achievement is stored as 1; a missing id reads as 0 and counts as locked.
        if (!achieveItems.ContainsKey(id))
        {
            return 0;
        }
        return achieveItems[id];
    }

    /// <summary>
    /// 设置条目
    /// </summary>
    public void SetItem(string id, int value)
    {
        if (!achieveItems.ContainsKey(id))
        {
            achieveItems.Add(id, 0);
        }
        if (achieveItems[id] != value)
        {
            achieveItems[id] = value;
        }
    }

    /// <summary>
    /// 清理所有条目
    /// </summary>
    public void ClearItems()
    {
        if (achieveItems.Count > 0)
        {
            achieveItems.Clear();
        }
    }

    /// <summary>
    /// 从磁盘加载数据
    /// </summary>
    public void LoadFromDisk()
    {
        string data = PlayerPrefs.GetString(PlayerPrefsKey, string.Empty);
        if ((data == null) || (data.Trim().Length == 0))
        {
            return;
        }
        string[] achieves = data.Split(',');
        for (int i = 0; i < achieves.Length; ++i)
        {
            string[] tokens = achieves[i].Split('=');
            if (tokens.Length == 2)
            {
                string id = tokens[0];
                // Same parsing rules as Leaderboard.LoadFromDisk, but a value outside the int
                // range makes Convert.ToInt32 throw OverflowException.
                int value = Convert.ToInt32(tokens[1]);
                achieveItems.Add(id, value);
            }
        }
    }

    /// <summary>
    /// 保存进度数据到磁盘
    /// </summary>
    public void SaveToDisk()
    {
        if (achieveItems.Count == 0)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        int iter = 0;
        foreach(KeyValuePair<string, int> pair in achieveItems)
        {
            builder.Append(pair.Key).Append('=').Append(pair.Value);
            if (++iter < achieveItems.Count)
                builder.Append(',');
        }
        // Same id=value,id=value format as the leaderboard cache; nothing is written when the
        // dictionary is empty.
        PlayerPrefs.SetString(PlayerPrefsKey, builder.ToString());
    }
}

/// <summary>
/// 开放平台-Google Play 游戏服务
/// </summary>
public sealed class GooglePlayManager : Singleton<GooglePlayManager>
{
    #region 字段成员

    // 验证中
    private bool mAuthenticating;
    #endregion

    #region 公开属性
    /// <summary>
    /// 状态：是否已登录
    /// </summary>
    public bool Authenticated
	{
		get 
		{
			// Reads the local user of whichever social platform is active; after SignIn activates
			// Play Games, that is the Play Games user.
			return (Social.Active.localUser.authenticated);
		}
	}

    // Google Play游戏服务-数据排行
    private Leaderboard leaderboard;
    // Google Play游戏服务-成就系统
    private Achievements achievements;
#endregion

#region 公开方法

#region 保存/恢复状态
    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize()
    {
        // Each call builds new caches from PlayerPrefs, replacing any in-memory entries not yet
        // saved.
        mAuthenticating = false;

        leaderboard = new Leaderboard();
        leaderboard.LoadFromDisk();

        achievements = new Achievements();
        achievements.LoadFromDisk();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Terminate()
    {
        if (leaderboard != null)
        {
            leaderboard.ClearItems();
        }
        if (achievements != null)
        {
            achievements.ClearItems();
        }

        // After Terminate both caches are null, so Initialize must run again before any unlock or
        // post call.
        leaderboard = null;
        achievements = null;

        mAuthenticating = false;
    }
#endregion


#region 登录

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="callback"></param>
    public void SignIn(Action<bool> callback)
    {
        // Returns without invoking callback when already signed in or while a sign-in is still
        // pending.
        if (Authenticated || mAuthenticating)
        {
            return;
        }

        // 激活Google Play 游戏服务, 调试开关
        PlayGamesPlatform.DebugLogEnabled = false;
        // 激活
        PlayGamesPlatform.Activate();

        // Activate makes PlayGamesPlatform the active Social platform; the flag blocks overlapping
        // sign-ins until Authenticate answers.
        mAuthenticating = true;

        Social.localUser.Authenticate((bool success) =>
        {
            if (callback != null)
            {
                callback(success);
            }

            // The flag is cleared after the caller's callback runs, so a SignIn made from inside
            // that callback is still ignored.
            mAuthenticating = false;
        });
    }

    /// <summary>
    /// 登出
    /// </summary>
    public void SignOut()
    {
        // Social.Active is cast to PlayGamesPlatform, which holds once SignIn has activated it.
        if (!Authenticated)
        {
            return;
        }

        ((PlayGamesPlatform)Social.Active).SignOut();
    }
#endregion

#region 游戏服务
    // 游戏服务的排行榜
    public void ShowLeaderboard()
    {
        // Both UI calls do nothing while signed out.
        if (Authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }

    // 游戏服务的成就系统
    public void ShowAchievements()
    {
        if (Authenticated)
        {
            Social.ShowAchievementsUI();
        }
    }

    /// <summary>
    /// 解锁成就
    /// </summary>
    public void UnlockAchievement(string id, Action<bool> callback = null)
    {
        if (!Authenticated)
        {
            return;
        }

        // A cached 1 means an earlier unlock succeeded, so the call returns without reporting and
        // without invoking callback.
        if (achievements.GetItem(id) == 1)
        {
            return;
        }

        // Progress 100 reports the achievement as fully unlocked; the cache is marked only on
        // success, so a failed report is sent again on the next call.
        Social.ReportProgress(id, 100.0f, (success) =>
        {
            if (success)
                achievements.SetItem(id, 1);

            if (callback != null)
                callback(success);
        });
    }

    /// <summary>
    /// 解锁成就 - NPC
    /// </summary>
    public void UnlockNpcWinAchievement(int npc)
    {
        if (!Authenticated)
        {
            return;
        }

        // Only these npc numbers map to an achievement; any other value does nothing.
        switch (npc)
        {
            case 4:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.outstanding_victory);
                break;

            case 7:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.hall_of_jewelery);
                break;

            case 10:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.bloody_scythe);
                break;

            case 19:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.fatal_victory);
                break;

            case 25:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.last_chivalry);
                break;

            case 27:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.enchanted_stone);
                break;

            case 29:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.sword_of_the_lake);
                break;

            case 30:
                GooglePlayManager.Instance.UnlockAchievement(Achievements.battle_of_glory);
                break;
        }
    }

    /// <summary>
    /// 解锁成就 - 累计完美胜利总次数
    /// </summary>
    public void UnlockTotalWinAchievement(int totalWinCount)
    {
        if (!Authenticated)
        {
            return;
        }

        // Thresholds are checked from highest down, so one call reports only the highest tier
        // reached: 60 unlocks golden_medal alone, 5 unlocks first_win, and values below 1 unlock
        // nothing.
        if (totalWinCount >= 1000)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.medal_of_honor);
        }
        else if (totalWinCount >= 500)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.royal_golden_cross);
        }
        else if (totalWinCount >= 250)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.skull_medal);
        }
        else if (totalWinCount >= 100)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.crystal_medal);
        }
        else if (totalWinCount >= 50)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.golden_medal);
        }
        else if (totalWinCount >= 30)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.silver_medal);
        }
        else if (totalWinCount >= 10)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.bronze_medal);
        }
        else if (totalWinCount >= 1)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.first_win);
        }
    }

    /// <summary>
    /// 解锁成就 - 连续完美胜利总次数
    /// </summary>
    public void UnlockHighestWinAchievement(int highestWinCount)
    {
        if (!Authenticated)
        {
            return;
        }

        // Same highest-tier-only ladder: 12 unlocks the_order_of_the_batttle, and counts below 5
        // unlock nothing.
        if (highestWinCount >= 30)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.royal_knights_and_dames);
        }
        else if (highestWinCount >= 20)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.the_order_of_the_empire);
        }
        else if (highestWinCount >= 10)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.the_order_of_the_batttle);
        }
        else if (highestWinCount >= 5)
        {
            GooglePlayManager.Instance.UnlockAchievement(Achievements.the_order_of_the_warrior);
        }
    }

    // 公布到排行榜
    public void PostToLeaderboard(string id, long score, Action<bool> callback = null)
    {
        if (!Authenticated)
        {
            return;
        }

        // Only a score above the cached best is sent: with 120 cached, 120 is skipped and 150 is
        // reported, becoming the cached best if it succeeds. Skipped calls do not invoke callback.
        if (leaderboard.GetItem(id) >= score)
        {
            return;
        }

        Social.ReportScore(score, id, (success) =>
        {
            if (success)
                leaderboard.SetItem(id, score);

            if (callback != null)
                callback(success);
        });
    }
#endregion
#endregion
}
