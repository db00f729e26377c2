/*
 * Holds a character's identity, rank and progress counters. Each setter saves its value to
 * PlayerPrefs only when isPlayer is set. When a battle result arrives for the player outside
 * practice mode, it adds the score, tracks the win streak and posts leaderboard and achievement
 * updates. Setting NickName also raises a static event shared by every instance.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;

public class Common : MonoBehaviour
{
	/// <summary>
	/// Raised on every NickName assignment by any instance, player or not, before the value is
	/// saved.
	/// </summary>
	public static event System.Action<string> nickNameChangeDelegat;

	public bool isPlayer;				// 플레이어 - 시작점
	/// <summary>
	/// Overwritten with the GameObject's instance ID in Start.
	/// </summary>
	public int objectID;				// 유니티 오브젝트 ID를 긁어오기

	public int rank;
    public int rankPoint;
    public int nextRankPoint;

	public BattleScore battleScore;

	private int docIndex;				// (NPC) 종
	private string nickName;			// (NPC) 닉네임
	private int level;					// (NPC) 레벨
	private int winCount;				// 승리 횟수
	private int totalWinCount;			// 총 승리 횟수
	private int highestWinCount;		// 최대 연승
	private long totalScore;			// 전체점수 up
	private int highestScore;			//점수 up

	public int DocIndex
	{
		get { return docIndex;	}
		set { docIndex = value; SetPlayerPrefs("game_user_doc",docIndex); }
	}

	public string NickName
	{
		get { return nickName; }
		set 
		{ 
			nickName = value;

			if (nickNameChangeDelegat != null)
			{
				nickNameChangeDelegat(nickName);
			}

			SetPlayerPrefs("game_user_nick",nickName); 
		}
	}

	public int Level
	{
		get { return level;	}
		// Capped at 60 before storing, so 65 becomes 60.
		set { level = Mathf.Min(value,60); SetPlayerPrefs("game_user_level",level); }
	}

	public int WinCount
	{
		get { return winCount; }
		set { winCount = value; SetPlayerPrefs("game_user_wincount",winCount); }
	}

	public int TotalWinCount
	{
		get { return totalWinCount; }
		set { totalWinCount = value; SetPlayerPrefs("game_user_totalwincount",totalWinCount); }
	}
	
	public int HighestWinCount
	{
		get { return highestWinCount; }
		set { highestWinCount = value; SetPlayerPrefs("game_user_highwincount",highestWinCount); }
	}

	public long TotalScore
	{
		get{ return totalScore; }
		// PlayerPrefs has no long setter, so the total is stored as a string.
		set{ totalScore = value; SetPlayerPrefs("game_user_totalScore",totalScore.ToString()); }
	}

	public int HighestScore
	{
		get{ return highestScore; }
		set{ highestScore = value; SetPlayerPrefs("game_user_highestScore",highestScore); }
	}


	void Start ()
	{
		objectID = gameObject.GetInstanceID();
	}

	//	결과 화면 이동
	void OnBattleResult(BattleScore score)
	{
		battleScore = score;

		// The result is always stored, but stats change only for the player outside practice mode.
		if (isPlayer && Manager<SceneManager>.instance.LoadMode != ModeType.Practice)
		{
			// Only positive scores are added to the total and checked against the best.
			if (score.totalScore > 0)
			{
				TotalScore += score.totalScore;
				Singleton<GooglePlayManager>.instance.PostToLeaderboard (Leaderboard.bestScoreId, TotalScore);

				if (score.totalScore > HighestScore)
				{
					HighestScore = score.totalScore;
					Singleton<GooglePlayManager>.instance.PostToLeaderboard (Leaderboard.perfectScoreId, HighestScore);
				}
			}

			if (score.state == BattleState.Victory) //승리
			{
				WinCount++;
				
				TotalWinCount++;
				
				// Compared before HighestWinCount is raised, so a best of 3 and a new streak of 4
				// posts 4, then stores 4 as the best.
				if (WinCount > highestWinCount)
				{
					Singleton<GooglePlayManager>.instance.PostToLeaderboard(Leaderboard.winRankingId, winCount);
				}
				
				HighestWinCount = Mathf.Max(winCount, highestWinCount);

				Singleton<GooglePlayManager>.instance.UnlockTotalWinAchievement(TotalWinCount);
				Singleton<GooglePlayManager>.instance.UnlockHighestWinAchievement(HighestWinCount);
			}
			else if (score.state == BattleState.Defeat) // 패비
			{
				// A defeat resets the streak; any other state leaves it unchanged.
				WinCount = 0;
			}
		}
	}

	private void SetPlayerPrefs(string key,int value)
	{
		if (isPlayer == false) return;
		
		PlayerPrefs.SetInt(key,value);
	}

	private void SetPlayerPrefs(string key,string value)
	{
		if (isPlayer == false) return;
		
		PlayerPrefs.SetString(key,value);
	}
}
