/*
 * Runs the aiming phase between this character and a rival. SetActive(true) caches both actors'
 * ActionControl and spawns hidden aiming and weak-point widgets, and SetActive(false) destroys
 * them. OnAimState then moves through FadeIn, Aiming, Aimed and FadeOut. Update moves a
 * screen-space cursor from touch input or low-pass-filtered device tilt. LateUpdate grades the
 * cursor's pixel distance to the rival's aim point into a range and zoom, which are read again
 * when the aim ends. ravalObj and ravalAim must be set before states are sent.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Helper;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;

public class AimControl : MonoBehaviour
{
	public AimingController AimUIControl { get { return aimUIControl; } }
	public AimZoomState AimingZoom { get { return aimingZoom; } }
	public AimRangeType AimingRange { get { return aimingRange; } }
	public AimState CurAimState { get { return currentState; } }

	/// <summary>
	/// Aim point on the rival; the cursor starts at its projected screen position plus a random
	/// error, and range grading measures the distance to it.
	/// </summary>
	[HideInInspector]
	public UnityEngine.Transform ravalAim;
	/// <summary>
	/// Rival object; its distance from this transform drives the hit gauge and weak-point widget,
	/// and OnAimState ignores every state while it is null.
	/// </summary>
	[HideInInspector]
	public UnityEngine.Transform ravalObj;
	
	/// <summary>
	/// Reset to 1 on FadeIn and pushed to both actors on Aiming, Aimed and deactivation.
	/// </summary>
	[HideInInspector]
	public float animSpeed = 1.0f;						// 애니메이션 속도
	[HideInInspector]
	public float maxTouchTime = 1.1f;					// 최대 조준 시간

	private ActionControl action;
	private ActionControl rivalAction;
	
	private AimingController aimUIControl;
	private WeakPointController weekUIControl;

	private AimZoomState aimingZoom;					// 집중 조준 단계
	private AimRangeType aimingRange;					// 집중 조준 단계 ( 비집중 오차 미스,상중강 기본 히트)
	/// <summary>
	/// Incremented on each entry into Aimed whose last graded range is Perfect.
	/// </summary>
	public int aimPerfectCount;

	private float accelMoveRadius = 1000;
	private float accelUpdateInterval = 1.0f / 60.0f;
	/// <summary>
	/// Lerp speed per second, replaced on FadeIn by 0.01 times the weapon's aimAccelFactor; at 0.2
	/// and 60 fps, tilt closes about 0.0033 of the gap per frame and touch 1.5 times that.
	/// </summary>
	private float lowPassKernelWidthInSeconds = 0.2f;

	[HideInInspector]
	public Vector3 mouseMove = Vector3.zero;	// 마우스 이동 값
	[HideInInspector]
	public Vector3 mousePos = Vector3.zero;		// 마우스 위치 값
	/// <summary>
	/// Random per-FadeIn start offset, with x and y drawn separately between the weapon's
	/// aimMinRange and aimMaxRange, so the cursor does not begin on the target.
	/// </summary>
	private Vector3 mouseErrorRange = Vector3.zero;		// 마우스 오차
	private Vector3 lowPassValue = Vector3.zero;
	private float LowPassFilterFactor;

	private float hitGaugeAppearDist = 45.0f;
	private float hitGaugeDisappearDist = 5.0f;
	
	private float weakPointDisappearaDist = 10.0f;

	private Vector3 mouseDir = Vector3.zero;
	private AimState currentState;
	/// <summary>
	/// While true, Update stops moving the cursor and the weak-point widget, but LateUpdate keeps
	/// grading; SetActive clears it either way.
	/// </summary>
	public bool isAimFreezing;


	/// <summary>
	/// Widgets are added under the UI root and hidden until OnAimState shows them; the
	/// ActionControl lookups run only while the cached references are null.
	/// </summary>
	public void SetActive(bool value)
	{
		isAimFreezing = false;

		if (value)
		{
			enabled = true;

			if (action == null) { action = GetComponent<ActionControl>(); }
			if ((ravalObj != null) && (rivalAction == null)) { rivalAction = ravalObj.GetComponent<ActionControl>(); }

			if (MonoSingleton<UIManager>.Instance.aimingPrefab != null)
			{
				GameObject obj = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, MonoSingleton<UIManager>.Instance.aimingPrefab);
				obj.SetActive(false);
				
				aimUIControl = obj.GetComponent<AimingController>();
			}

			if (MonoSingleton<UIManager>.Instance.weakPointPrefab != null)
			{
				GameObject obj = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, MonoSingleton<UIManager>.Instance.weakPointPrefab);
				obj.SetActive(false);

				weekUIControl = obj.GetComponent<WeakPointController>();
			}
		}
		else
		{
			currentState = AimState.None;
			
			// Runs before the action references are cleared below, so both actors get the stored
			// speed back.
			SetAnimSpeed(animSpeed);

			if (aimUIControl)
			{
				Destroy (aimUIControl.gameObject);
				aimUIControl = null;
			}

			if (weekUIControl)
			{
				Destroy (weekUIControl.gameObject);
				weekUIControl = null;
			}

			action = null;
			rivalAction = null;

			enabled = false;
		}
	}

	void Update ()
	{
		if (isAimFreezing) return;
		
		switch (currentState)
		{
		case AimState.None:
			return;
		case AimState.FadeIn:
			// During FadeIn the cursor follows the target's projected position plus the fixed
			// error every frame, so it tracks a moving rival.
			mousePos = mouseErrorRange + Camera.main.WorldToScreenPoint (ravalAim.position);
			mouseMove = mousePos;

            if (aimUIControl != null) aimUIControl.cursorPos = mouseMove;
			break;
		case AimState.Aiming:
		{
			if(InputManager.InputControl == ControlType.Touch)
			{
				// Touch adds the half-screen cursor delta into mousePos only when there is input,
				// then eases mouseMove toward it.
				Vector3 halfScreenVector = InputManager.GetHalfScreenCursorPos();
				if (halfScreenVector.sqrMagnitude > float.Epsilon)
				{	// 입력이 있을 경우만 마우스 누적.
					mousePos +=  halfScreenVector;
				}
				mouseMove = Vector3.Lerp(mouseMove, mousePos, Time.deltaTime * lowPassKernelWidthInSeconds * 1.5f);
			}
			else
			{
				Vector3 accel = LowPassFilterAccel();
				// Filtered tilt lies in roughly -1..1 and is scaled to half the screen; an x of
				// 0.4 on a 1920-pixel-wide screen puts the cursor 384 pixels right of mousePos.
				accel.x *= 0.5f * Screen.width;
				accel.y *= 0.5f * Screen.height;

				mouseMove = mousePos + accel;
			}

            if (aimUIControl != null) aimUIControl.cursorPos = mouseMove;

			UpdateWeekControl();
		}
			break;
		case AimState.Aimed:
			UpdateWeekControl();
			break;
		}
	}

	/// <summary>
	/// Distance bands: at 5 or less the hit gauge fades out; above 5 up to 45 it is updated with
	/// the distance; within that band, a distance at or under weakPointDisappearaDist (default 10)
	/// also hides the weak point, so 8 does both, 30 only updates the gauge and 50 does nothing.
	/// </summary>
	void UpdateWeekControl()
	{
		if (weekUIControl == null) return;
		
		Vector3 weakDir = ravalObj.position - transform.position;
		float weakMagnitude = weakDir.magnitude;
			
		// 히트게이지 및 집조
		if (weakMagnitude <= hitGaugeDisappearDist) // 히트 게이지가 사라져야 한다면
		{
			weekUIControl.OnFadeOutHitGuage();
		}
		else if (weakMagnitude <= hitGaugeAppearDist) // 히트 게이지가 나와야 한다면
		{
			weekUIControl.OnHitGuageUpdate(weakMagnitude);
				
			if (weakMagnitude <= weakPointDisappearaDist) // 약점 사이트가 사라져야 한다면
			{
				weekUIControl.OnWeakDisappear(0.5f);
			}
		}
	}

	/// <summary>
	/// Grades in LateUpdate after Update has moved the cursor, so the cross colour matches this
	/// frame; the last values are kept after leaving Aiming for the Aimed step to report.
	/// </summary>
	void LateUpdate()
	{
		if (currentState == AimState.Aiming)
		{
			if (aimUIControl)
			{
				aimingZoom = GetAimingZoom();
				aimingRange = GetAimingRange();

				aimUIControl.SetAimCrossColor(aimingRange);
			}
		}
	}

	public void OnAimState(AimState state)
	{
        if (ravalObj == null)
            return;

		// Repeated states are ignored, so each state's entry actions run once per transition.
		if (currentState == state) // 같으면 업데이트하지 않음
			return;
		
		currentState = state;

		switch (currentState)
		{
		case AimState.FadeIn:
		{
			animSpeed = 1.0f;

			// Screen-centre start, replaced below by the target position plus error when ravalAim
			// is set.
			mousePos.x = 0.5f * Screen.width;
			mousePos.y = 0.5f * Screen.height;
			
			weakPointDisappearaDist = Singleton<SystemTable>.instance.Data.weakPointDisappearaDist;

			Equipment equip = GetComponent<Equipment>();

			if (equip)
			{
				int weaponIndex = equip.EquipIndices[ItemType.Weapon];

				CyvaNor.Declarations.ClassDefine.WeaponData weapon = Singleton<ItemTable>.instance.GetWeaponData(weaponIndex);

				hitGaugeAppearDist = 45.0f;
				hitGaugeDisappearDist = 5.0f;
                if (aimUIControl != null) aimUIControl.aimZoomLerpTime = 0.001f * weapon.aimZoomTime;
                lowPassKernelWidthInSeconds = 0.01f * weapon.aimAccelFactor;
                mouseErrorRange.x = MathUtil.RandomInt(weapon.aimMinRange, weapon.aimMaxRange, true);
                mouseErrorRange.y = MathUtil.RandomInt(weapon.aimMinRange, weapon.aimMaxRange, true);
			}
			
			if (ravalAim != null)
			{
				if (weekUIControl)
				{
					weekUIControl.gameObject.SetActive(true);
					weekUIControl.SetWeekPoint(ravalAim);
				}

				mousePos = mouseErrorRange + Camera.main.WorldToScreenPoint(ravalAim.position);
				mouseMove = mousePos;
			}
		}
			break;
		case AimState.Aiming:
		{
			SetAnimSpeed(animSpeed);
			
			if (aimUIControl != null)
			{
				// The cursor widget only becomes visible once the attack tutorial is complete.
				if (TutorialAttack.AlreadyCompleted())
				{
					aimUIControl.gameObject.SetActive(true);
				}
				else
				{
					aimUIControl.gameObject.SetActive(false);
				}
			}

            // Clears the tilt filter so each aim starts from a still cursor rather than the last
            // aim's tilt.
            lowPassValue = Vector3.zero;
		}
			break;
		case AimState.Aimed:
		{
			SetAnimSpeed(animSpeed);
			
			if (aimUIControl)
			{
				aimUIControl.OnAimingFinished(aimingRange);
			}
			
			if (aimingRange == AimRangeType.Perfect)
			{
				aimPerfectCount++;
			}
		}
			break;
		case AimState.FadeOut:
		{
			// Hides the widgets without destroying them; only SetActive(false) destroys them.
			if (aimUIControl) { aimUIControl.gameObject.SetActive(false); }
			if (weekUIControl) { weekUIControl.gameObject.SetActive(false); }
		}
			break;
		}
	}

	Vector3 LowPassFilterAccel()
	{
		Vector3 accel = Vector3.zero;
        accel = Input.acceleration;
		
		// x is doubled and clamped to -1..1. y keeps only values at or below zero and maps 0 to 1,
		// -0.5 to 0 and -1 to -1.
		accel.x = Mathf.Max(accel.x*2, -1);
		accel.x = Mathf.Min(accel.x, 1);
		accel.y = (Mathf.Min(accel.y, 0) + 0.5f) * 2;
		
		LowPassFilterFactor = lowPassKernelWidthInSeconds;
		lowPassValue = Vector3.Lerp(lowPassValue, accel, Time.deltaTime * LowPassFilterFactor);
		
		return lowPassValue;
	}

	// 액션 스피드 변경
	void SetAnimSpeed(float speed)
	{
		// Null checks let this run after deactivation has cleared the references.
		if (action != null) { action.AnimSpeed = speed; }
		if (rivalAction != null) { rivalAction.AnimSpeed = speed; }
	}

	// 조준 줌 단계 비율
    public AimZoomState GetAimingZoom()
    {
        // Reports Idle when no aiming widget exists.
        if (aimUIControl == null)
            return AimZoomState.Idle;
        
        return aimUIControl.CurrentZoomState;
    }

	// 집중 조준 단계 타겟 범위
	public AimRangeType GetAimingRange()
	{
		// Uses the smoothed mouseMove, not mousePos. An offset of (3,4) is 5 pixels, which is
		// Perfect if aimRangePerfectPixel is at least 5. Otherwise it is Normal within
		// aimRangeNormalPixel, and Miss beyond that.
		Vector3 raval = Camera.main.WorldToScreenPoint (ravalAim.position);
		Vector2 offset = Vector2.zero;
		
		offset.x = raval.x - mouseMove.x;
		offset.y = raval.y - mouseMove.y;
		
		AimRangeType type = AimRangeType.Miss;
		
		if (offset.magnitude <= Singleton<SystemTable>.instance.Data.aimRangePerfectPixel)
		{
			type = AimRangeType.Perfect;
		}
		else if (offset.magnitude <= Singleton<SystemTable>.instance.Data.aimRangeNormalPixel) 
		{
			type = AimRangeType.Normal;
		}

		return type;
	}
}
