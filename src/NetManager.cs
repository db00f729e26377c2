using System;
using System.Collections.Generic;
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// The game's link to its server. In local mode, the only one built here, every request is
/// answered at once on this device: the user from the config and the saved progress, the rival
/// from the config, and the battle result worked out from both fighters.
/// </summary>
public sealed class NetManager : MonoSingleton<NetManager>
{
    private bool local;

    public void Initialize()
    {
        local = Singleton<ConfigTable>.instance.Data.local;
        if (!local)
        {
            Debug.LogError("NetManager: only local mode is built, server " + Singleton<ConfigTable>.instance.Data.serverIP + " is not used");
        }
    }

    #region 사용자 정보
    /// <summary>
    /// The config's user, with every value the player has saved since read back from PlayerPrefs.
    /// </summary>
    public void ReqUserInfo(Action<UserData> callback)
    {
        if (!local) return;

        UserData config = Singleton<ConfigTable>.instance.Data.user;
        UserData user = new UserData();
        user.index = PlayerPrefs.GetInt("game_user_doc", config.index);
        user.nickName = PlayerPrefs.GetString("game_user_nick", config.nickName);
        user.level = PlayerPrefs.GetInt("game_user_level", config.level);
        user.exp = PlayerPrefs.GetInt("game_user_exp", config.exp);
        user.winCount = PlayerPrefs.GetInt("game_user_wincount", config.winCount);
        user.highestWinCount = PlayerPrefs.GetInt("game_user_highwincount", config.highestWinCount);
        user.highestScore = PlayerPrefs.GetInt("game_user_highestScore", config.highestScore);
        user.totalScore = long.Parse(PlayerPrefs.GetString("game_user_totalScore", config.totalScore.ToString()));

        // Indexed by ItemType, as OnCreateUser reads them.
        user.equipItems = new int[config.equipItems.Length];
        for (int i = 0; i < user.equipItems.Length; ++i)
        {
            user.equipItems[i] = PlayerPrefs.GetInt(string.Format("game_equip_{0}", ((ItemType)i).ToString()), config.equipItems[i]);
        }

        callback(user);
    }

    /// <summary>
    /// The rival's index is an NPC index.
    /// </summary>
    public void ReqRivalInfo(Action<UserData> callback)
    {
        if (!local) return;

        callback(Singleton<ConfigTable>.instance.Data.rival);
    }

    public void SendItemBuy(ItemType type, int index)
    {
        if (!local) return;

        MessageHandler.SendMessage(new ItemBuy() { type = type, index = index });
    }
    #endregion

    #region 전투
    /// <summary>
    /// Settles a round once both aims are in: each side deals its damage less the other's defense,
    /// a Perfect aim may turn critical, and HP left decides. Victory or Defeat when a side falls or
    /// the last round ends, otherwise Draw, or DrawDefeat for the side that took more.
    /// </summary>
    public void ReqBattleResult(int round, Dictionary<int, AimResult> aimResults)
    {
        GameObject player = Manager<SceneManager>.instance.PlayerObject;
        GameObject rival = Manager<SceneManager>.instance.RivalObject;
        if (player == null || rival == null) return;

        Ability playerAbility = player.GetComponent<Ability>();
        Ability rivalAbility = rival.GetComponent<Ability>();

        AimResult playerAim = null;
        AimResult rivalAim = null;
        aimResults.TryGetValue(player.GetComponent<Common>().objectID, out playerAim);
        aimResults.TryGetValue(rival.GetComponent<Common>().objectID, out rivalAim);

        BattleScore playerScore = new BattleScore();
        BattleScore rivalScore = new BattleScore();

        float toRival = GetDamage(playerAbility, rivalAbility, playerAim, rivalScore);
        float toPlayer = GetDamage(rivalAbility, playerAbility, rivalAim, playerScore);

        playerScore.totalHp = Mathf.Max(playerAbility.CurHp - toPlayer, 0);
        rivalScore.totalHp = Mathf.Max(rivalAbility.CurHp - toRival, 0);
        playerScore.totalScore = (int)toRival;
        rivalScore.totalScore = (int)toPlayer;

        int maxRound = Singleton<SystemTable>.instance.Data.maxBattleRoundCount;
        if (round >= maxRound || playerScore.totalHp <= 0 || rivalScore.totalHp <= 0)
        {
            bool win = playerScore.totalHp > rivalScore.totalHp;
            playerScore.state = win ? BattleState.Victory : BattleState.Defeat;
            rivalScore.state = win ? BattleState.Defeat : BattleState.Victory;
        }
        else
        {
            playerScore.state = toPlayer > toRival ? BattleState.DrawDefeat : BattleState.Draw;
            rivalScore.state = toRival > toPlayer ? BattleState.DrawDefeat : BattleState.Draw;
        }

        Debug.Log(string.Format("round {0}: player deals {1}{2}, rival deals {3}{4}, hp {5} : {6}, {7}",
            round, toRival, rivalScore.critical ? " (critical)" : "", toPlayer, playerScore.critical ? " (critical)" : "",
            playerScore.totalHp, rivalScore.totalHp, playerScore.state));

        MessageHandler.SendMessage(new BattleResult() { playerScore = playerScore, rivalScore = rivalScore });
    }

    /// <summary>
    /// A missed aim deals nothing; the critical mark goes on the defender's score.
    /// </summary>
    private float GetDamage(Ability attacker, Ability defender, AimResult aim, BattleScore defenderScore)
    {
        if (aim == null || aim.range == AimRangeType.Miss) return 0;

        float damage = Mathf.Max(attacker.CurAtkDamage - defender.CurAtkDefense, 0);
        if (aim.range == AimRangeType.Perfect && UnityEngine.Random.value < attacker.CurCritical - defender.CurCriticalDodge)
        {
            damage = Mathf.Round(damage * Singleton<SystemTable>.instance.Data.critical2DamageRate);
            defenderScore.critical = true;
        }
        return damage;
    }
    #endregion
}
