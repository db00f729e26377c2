using UnityEngine;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// Holds a fighter's stats: the inherent values come from the data tables plus equipment, and the
/// Cur* values add this battle's aim, booster and sprint effects on top of them.
/// </summary>
public class Ability : MonoBehaviour
{
	private float inherentHp = 100;			// 체력
	private float inherentMoveSpeed = 100;	// 이속
	private float inherentAtkDamage = 100;	// 데미지
	private float inherentAtkDefense = 100;	// 방어력
	private int curExp;						// 경험치
	private float inherentCriticalRate;		// 크리티컬확률
	private float inherentCriticalDodge;	// 크뤼회피

	private float hp = 100;					// 체력
	private float spurSpeed;				// 이속 + (스퍼트)
	private float boosterSpeed;				// 이속 + (부스터)
	private float moveSpeedRate = 36;		// 이속 기본 비율
	private float aimDamageRate;			// 데미지 비율
	private float aimCriticalRate;			// 크리티컬 ( 버튼, ) 

	private Common common;
	private Equipment equipment;

	/// <summary>
	/// 게임에서 사용될 HP
	/// </summary>
	public float CurHp 
	{
		get { return hp; }
		set { hp = value; }
	}

	public int CurExp 
	{
		get { return curExp; }
		set { curExp = value; SetPlayerPrefs("game_user_exp", curExp); }
	}

	public float MaxHp
	{
		get { return inherentHp; }
	}

	// 게임에서 적용될 이동속도
	public float CurMoveSpeed
	{
		get
		{
			float spd = MathUtil.Rate2Percent(inherentMoveSpeed, moveSpeedRate);
			
			return spd + boosterSpeed + spurSpeed;
		}
	}

	// 빙의공격 이동속도
	public float TranslateSpeed { get; set; }

	// 게임에서 적용될 방어력
	public float CurAtkDefense { get { return inherentAtkDefense; } }

	// 게임에서 적용될 데미지
	public float CurAtkDamage 
	{ 
		get 
		{ 
			return Mathf.Round(inherentAtkDamage * aimDamageRate);
		} 
	}

	// 게임에서 적용될 크리티컬확률
	public float CurCritical
	{
		get
		{
			return inherentCriticalRate + aimCriticalRate;
		}
	}

	// 게임에서 적용될 크리티컬회피
	public float CurCriticalDodge { get { return inherentCriticalDodge; } }

	public float TotalMoveSpeed	{ get { return inherentMoveSpeed; } }

	public float TotalAtkDamage	{ get { return inherentAtkDamage; } }

	public int spurPerfectCount;

	public int boostPerfectCount;

	/// <summary>
	/// The player path reads the Equipment component on this object, so the player needs one. The
	/// NPC path reads only NpcTable.
	/// </summary>
	void Start()
	{
		common = GetComponent<Common>();
		equipment = GetComponent<Equipment>();

		if (common.isPlayer) //	플레이어일 경우
		{
			CharData data = Singleton<CharTable>.instance[common.DocIndex];

			CalculateInherentOfHealthPoint(data.hp);			// 체력
			CalculateInherentOfMoveSpeed(data.moveSpeed);		// 이속
			CalculateInherentOfDefense(data.defense);			// 방어력
			CalculateInherentOfDamage(data.damage);				// 데미지
			CalculateInherentOfCriticalRate(data.criticalRate);	// 크리티컬확률
			CalculateInherentOfCriticalDodge(data.criticalDodgeRate);	// 크뤼회

			// This must run after CalculateInherentOfHealthPoint, because MaxHp returns
			// inherentHp, which that call has just set.
			hp = MaxHp;
			
			// The player starts with a damage rate of zero, so CurAtkDamage is 0 until
			// SetAimDamageRate runs. NPCs use 1.0 and deal their full rolled damage.
			aimDamageRate = 0;
			moveSpeedRate = Singleton<SystemTable>.instance.Data.baseMoveSpeedRate;
		}
		else	// NPC 일 경우
		{
			NpcData data = Singleton<NpcTable>.instance[common.DocIndex];

			inherentHp = data.hp;
			inherentMoveSpeed = data.moveSpeed;
			inherentAtkDefense = data.defense;
			// The NPC damage is rolled once in Start and kept for the life of this component.
			inherentAtkDamage = Random.Range(data.minDamage, data.maxDamage);
			inherentCriticalRate = data.criticalRate;
			inherentCriticalDodge = data.criticalDodgeRate;
			hp = MaxHp;
			aimDamageRate = 1.0f;
			// NPCs move at 100 percent of inherentMoveSpeed. Players use the table's base rate.
			moveSpeedRate = 100;
		}

		spurSpeed = 0.0f;
		boosterSpeed = 0.0f;
		aimCriticalRate = 0;

		TranslateSpeed = Singleton<SystemTable>.instance.Data.sprintTranslateSpeed;
	}

	// 부스터에 따른 이동속도 비율 구하기
	void OnStartBooster(BoosterType type)
	{
		float moveSpeedRate = Singleton<SystemTable>.instance.GetBoostToMoveSpeedRate(type);
		// Boosts stack: each call adds to boosterSpeed, and only OnBattleExit sets it back to
		// zero.
		boosterSpeed += MathUtil.Rate2Percent(inherentMoveSpeed, moveSpeedRate);

		if (type == BoosterType.Perfect) boostPerfectCount++;
	}

	// 스퍼트에 따른 이동속도 비율 구하기
	void OnSprintSpur(SpurType type)
	{
		float moveSpeedRate = Singleton<SystemTable>.instance.GetSpurToMoveSpeedRate(type);
		// Spurts stack like boosts and are cleared only by OnBattleExit.
		spurSpeed += MathUtil.Rate2Percent(inherentMoveSpeed, moveSpeedRate);

		if (type == SpurType.Perfect) spurPerfectCount++;
	}

	//	받은 데이터를 계산하여 현재 HP 설정
	void OnBattleResult(BattleScore score)
	{
		CurHp = score.totalHp;
	}

	// 배틀 취소
	void OnBattleExit()
	{
		// This puts back the same per-battle state that Start set, so the next battle starts
		// clean. The player's aimDamageRate goes back to zero, so CurAtkDamage is 0 until the
		// next aim; an NPC keeps 1.0 and 100 percent speed.
		hp = MaxHp;
		spurSpeed = 0.0f;
		boosterSpeed = 0.0f;
		aimDamageRate = common.isPlayer ? 0 : 1.0f;
		aimCriticalRate = 0;
		moveSpeedRate = common.isPlayer ? Singleton<SystemTable>.instance.Data.baseMoveSpeedRate : 100;
		TranslateSpeed = Singleton<SystemTable>.instance.Data.sprintTranslateSpeed;
	}
	
	// 조준 범위와 조준 확대 단계에 따른 데미지 비율 구하기
	public void SetAimDamageRate(AimRangeType range, AimZoomState zoom)
	{
		// Only a Perfect range changes aimCriticalRate. Any other range leaves the value from the
		// last Perfect aim in place.
		aimDamageRate = Singleton<SystemTable>.instance.GetAimRangeDamageRate(range);

		if (range == AimRangeType.Perfect)
		{
			aimCriticalRate = Singleton<SystemTable>.instance.GetAimZoomCriticalRate(zoom);
		}
	}

	#region 캐릭터 인벤토리에 따른 스테이터스 변경

	/// <summary>
	/// 플레이어의 장비에 따른 체력 변경
	/// </summary>
	/// <param name="hp">플레이어의 체력</param>
	public float CalculateInherentOfHealthPoint(float hp)
	{
		int armorIndex = equipment.EquipIndices[ItemType.Armor];
		int helmetIndex = equipment.EquipIndices[ItemType.Helmet];
		int mountIndex = equipment.EquipIndices[ItemType.Mount];

		ArmorData armor = Singleton<ItemTable>.instance.GetArmorData(armorIndex);
		HelmetData helmet = Singleton<ItemTable>.instance.GetHelmetData(helmetIndex);
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);

		// Mount gives a bonus to every stat, and armor and helmet give hp, defense and critical
		// dodge. For example, 100 base + 20 armor + 10 helmet + 5 mount gives 135.
		inherentHp = hp + (armor.hp + helmet.hp + mount.hp);

		return inherentHp;
	}

	/// <summary>
	/// 플레이어의 장비에 따른 이동 속도
	/// </summary>
	/// <param name="moveSpeed">프레이어의 이동 속도</param>
	public float CalculateInherentOfMoveSpeed(float moveSpeed)
	{
		int mountIndex = equipment.EquipIndices[ItemType.Mount];
		
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);
		
		inherentMoveSpeed = moveSpeed + mount.moveSpeed;
		
		return inherentMoveSpeed;
	}

	/// <summary>
	/// 플레이어의 장비에 따른 방어력
	/// </summary>
	/// <param name="defense">플레이어의 방어력</param>
	public float CalculateInherentOfDefense(float defense)
	{
		int armorIndex = equipment.EquipIndices[ItemType.Armor];
		int helmetIndex = equipment.EquipIndices[ItemType.Helmet];
		int mountIndex = equipment.EquipIndices[ItemType.Mount];
		
		ArmorData armor = Singleton<ItemTable>.instance.GetArmorData(armorIndex);
		HelmetData helmet = Singleton<ItemTable>.instance.GetHelmetData(helmetIndex);
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);
		
		inherentAtkDefense = defense + (armor.defense + helmet.defense + mount.defense);
		
		return inherentAtkDefense;
	}

	/// <summary>
	/// 플레이어의 장비에 따른 데미지
	/// </summary>
	/// <param name="damage">플레이어 데미지</param>
	public float CalculateInherentOfDamage(float damage)
	{
		int weaponIndex = equipment.EquipIndices[ItemType.Weapon];
		int mountIndex = equipment.EquipIndices[ItemType.Mount];
		
		WeaponData weapon = Singleton<ItemTable>.instance.GetWeaponData(weaponIndex);
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);
		
		inherentAtkDamage = damage + (weapon.damage + mount.damage);
		
		return inherentAtkDamage;
	}

	/// <summary>
	/// 플레이어의 장비에 따른 치명타 확률
	/// </summary>
	/// <param name="criticalRate">플레이어의 치명타 확률</param>
	public float CalculateInherentOfCriticalRate(float criticalRate)
	{
		int weaponIndex = equipment.EquipIndices[ItemType.Weapon];
		int mountIndex = equipment.EquipIndices[ItemType.Mount];
		
		WeaponData weapon = Singleton<ItemTable>.instance.GetWeaponData(weaponIndex);
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);
		
		inherentCriticalRate = criticalRate + (weapon.criticalRate + mount.criticalRate);
		
		return inherentCriticalRate;
	}

	/// <summary>
	/// 플레이어의 장비에 따른 치명타 회피 확율
	/// </summary>
	/// <param name="criticalDodgeRate">플레이어의 치명타 회피 확율</param>
	public float CalculateInherentOfCriticalDodge(float criticalDodgeRate)
	{
		int armorIndex = equipment.EquipIndices[ItemType.Armor];
		int helmetIndex = equipment.EquipIndices[ItemType.Helmet];
		int mountIndex = equipment.EquipIndices[ItemType.Mount];
		
		ArmorData armor = Singleton<ItemTable>.instance.GetArmorData(armorIndex);
		HelmetData helmet = Singleton<ItemTable>.instance.GetHelmetData(helmetIndex);
		MountData mount = Singleton<ItemTable>.instance.GetMountData(mountIndex);
		
		inherentCriticalDodge = criticalDodgeRate + mount.criticalDodgeRate + (armor.criticalDodgeRate + helmet.criticalDodgeRate);
		
		return inherentCriticalDodge;
	}

	#endregion

	/// <summary>
	/// 경험치 추가
	/// </summary>
	/// <param name="exp">경험치</param>
	public void AddExp(int exp)
	{
		CurExp += exp;

		// 레벨에 따른 경험치 값 가져오기
		LevelData data = Singleton<LevelTable>.instance[common.Level];
	
		// This levels up at most once per call, so a large exp gain that passes several thresholds
		// still gives only one level.
		if (curExp >= data.lvExp) // 다음 레벨로 갈 수가 있다.
		{
			Inventory inventory = GetComponent<Inventory>();

			int MaxLevelCount = Singleton<SystemTable>.instance.Data.maxCharLevelCount; // 최대 레벨

			// 최대 레벨 이면
			if (common.Level == MaxLevelCount)
			{
				// 남은 경험치 계산
				CurExp = curExp % data.lvExp; 

				// 보상 추가	
				if (inventory != null) inventory.AddGold(data.rewardGold);

				return;
			}

			common.Level++;

			// 남는 계산값 치환
			CurExp = curExp % data.lvExp; 
			
			// 보상 추가
			if (inventory != null) inventory.AddGold(data.rewardGold);

			MessageHandler.SendMessage(new LevelUp() { level = common.Level, rewardGold = data.rewardGold });
		}
	}

	private void SetPlayerPrefs(string key,int value)
	{
		// Only the player's exp is saved. NPCs, or calls made before Start has found Common, skip
		// the save.
		if (common == null || !common.isPlayer) return;

		PlayerPrefs.SetInt(key,value);
	}
}
