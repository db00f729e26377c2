/*
 * Draws a weak point marker that tracks a world Transform in screen space, plus a shrinking hit
 * gauge. On Start a coroutine fades in the weak sprite while shrinking it from 8 to 1, then clones
 * it and fades the clone out while growing it to 4. The gauge is a small state machine: the first
 * OnHitGuageUpdate in Idle records the starting distance and fades the outer circle in. The
 * tween's finish callback switches to Animate, and later calls scale both circles by the remaining
 * distance until OnFadeOutHitGuage hides them. The weak sprite and the gauge keep separate states.
 */
using UnityEngine;

public class WeakPointController : MonoBehaviour
{
    public UISprite    rippleCircle    = null;         //공격타임이 끝났을때 나타나는 이펙트
    public UISprite    outerCircle     = null;         //외곽라인
    public UISprite    innerCircle     = null;         //내부 사이클
    public UISprite    weakSprite      = null;

    public float       zoomTime;                      //거리가 줄어드는 시간
    public AnimationCurve weakCurve    = null;        //거리 감소 확대 축소 재 사용하는 커브

    private float circleMax;                        //아웃라인이 줄어드는 dist
    private float hitGuageBetweenDist;              //아웃라인이 줄어들기 전의 dist : 처음 타깃과의 거리
    private WeekGageState weekGageState;           //약점 표시 상태
    private WeekGageState hitGageState;             //타겟 표시
    private Transform            weekPoint          = null;
    /// <summary>
    /// Gauge colours lerp from these white sources toward red with zero alpha as the curve value
    /// falls from 1 to 0.
    /// </summary>
    private readonly Color hitGuageDstColor        = new Color(1, 0, 0, 0);
    private readonly Color hitGuageInnerSrcColor   = new Color(1, 1, 1, 0.4f);

    private readonly Color hitGuageOuterSrcColor   = new Color(1, 1, 1, 1);

    /// <summary>
    /// 약점포착 표시
    ///  /or 최초 타깃 지정 표시
    /// </summary>
    #region member method

    private void Awake()
    {
        weakSprite.transform.localScale = Vector3.one * 8;
    }

	void Start () {
	    StartCoroutine("WeakAnimStart");

        //중첩되는 ui들
	    if (outerCircle != null)
	        outerCircle.enabled = false;
        if (innerCircle != null)
            innerCircle.enabled = false;
        if (rippleCircle != null)
            rippleCircle.enabled = false;
    }

    /// <summary>
    /// 공격타임이 끝났을때 점점 작아지는 ui -> 공격 정확도를 표시해준다.
    /// </summary>
    /// <param name="betweenDist"></param>
    public void OnHitGuageUpdate(float betweenDist)
    {
        // Only Idle and Animate react. Calls during FadeIn or after FadeOut fall through, so
        // distances sent while the outer circle fades in are ignored.
        switch (hitGageState)
        {
            //일단 외곽 라인을 보여준다
            case WeekGageState.Idle:
                // The first distance becomes the baseline for later ratios. The outer circle fades
                // in from scale 6 over 0.25 seconds, and its alpha tween's finish calls
                // OnAnimateHitGuage.
                hitGuageBetweenDist = betweenDist;
                if (outerCircle != null)
                {
                    outerCircle.enabled = true;
                    outerCircle.transform.localScale = Vector3.one * 6;
                    outerCircle.color = new Color(1, 1, 1, 0);
                    TweenAlpha fadeTween = TweenAlpha.Begin(outerCircle.gameObject, 0.25f, 1);
                    if (fadeTween != null)
                    {
                        fadeTween.eventReceiver = gameObject;
                        fadeTween.callWhenFinished = "OnAnimateHitGuage";
                        TweenScale.Begin(outerCircle.gameObject, 0.25f, Vector3.one);
                    }
                }
                hitGageState = WeekGageState.FadeIn;
                break;
            case WeekGageState.Animate:
                //얼마나 떨어졌나를 애니메이션 커브에서 가져온다.
                float curveProgress = CurveManager.instance.GetAimAttackTimeCurveEvaluate(Mathf.Max(betweenDist, 0.01f) / hitGuageBetweenDist);
                Vector3 scale = Vector3.zero;
                scale.x = (curveProgress) * 2;
                scale.y = (curveProgress) * 2;

                if (outerCircle != null)
                {
                    outerCircle.color = Color.Lerp(hitGuageDstColor, hitGuageOuterSrcColor, curveProgress);
                    outerCircle.transform.localScale = scale;
                }
                if (innerCircle != null)
                {
                    innerCircle.color = Color.Lerp(hitGuageDstColor, hitGuageInnerSrcColor, curveProgress);
                    innerCircle.transform.localScale = scale;
                }
                break;
        }
    }
    /// <summary>
    /// Runs when the outer fade-in tween finishes. It snaps the outer circle to full size, shows
    /// the inner one and plays a 0.3 second ripple fading to 0 while growing to 1.15. It then
    /// enters Animate.
    /// </summary>
    private void OnAnimateHitGuage()
    {
        //start 애니메이션 연출
        //outer ui
        if (outerCircle != null)
        {
            outerCircle.transform.localScale = Vector3.one;
            outerCircle.color = new Color(1, 1, 1, 9);
        }
        //inner ui
        if (innerCircle != null)
        {
            innerCircle.enabled = true;
            innerCircle.transform.localScale = Vector3.one;
        }
        //ripple ui
        if (rippleCircle != null)
        {
            rippleCircle.enabled = true;
            rippleCircle.transform.localScale = Vector3.one;
            rippleCircle.color = new Color(1, 1, 1, 0.8f);
            TweenAlpha.Begin(rippleCircle.gameObject, 0.3f, 0);
            TweenScale.Begin(rippleCircle.gameObject, 0.3f, Vector3.one * 1.15f);
        }

        hitGageState = WeekGageState.Animate;
    }
    /// <summary>
    /// 완벽한 명중 여부 표시 연출
    /// </summary>
    public void OnFadeOutHitGuage()
    {
        // Only the first call acts. The circles' game objects are deactivated, and
        // OnHitGuageUpdate has no FadeOut case, so they stay off.
        if (hitGageState == WeekGageState.FadeOut)
            return;

        if (outerCircle != null)
        {
            //SetActive를 통해 ui들을 꺼버려 다음 연출을 방해하지 않도록 한다.
            outerCircle.gameObject.SetActive(false);
        }
        if (innerCircle != null)
        {
            innerCircle.gameObject.SetActive(false);
        }
        if (rippleCircle != null)
        {
            rippleCircle.gameObject.SetActive(false);
        }
        hitGageState = WeekGageState.FadeOut;
    }
    void CallBackWeakDisappear()
    {
        if (weakSprite != null)
        {
            weakSprite.gameObject.SetActive(false);
        }
    }
	void LateUpdate () {
	    // LateUpdate follows every Update, so the target's position for this frame is final.
	    // Subtracting half the screen puts the origin at the centre: on 1920x1080, a target at
	    // (1200, 300) lands at (240, -240).
	    if (weekPoint != null)
        {
            //x,y,z를 각각 픽셀 좌표로 바꿔준다.
            transform.position = Vector3.zero;
            Vector3 pos = Camera.main.WorldToScreenPoint(weekPoint.position);
            pos.x -= (Screen.width / 2);
            pos.y -= (Screen.height / 2);
            pos.z = transform.localPosition.z;
            transform.localPosition = pos;
        }
	}
    /// <summary>
    /// 포트명단위로 약점포착 표시
    /// </summary>
    /// <param name="point"></param>
    public void SetWeekPoint(Transform point)
    {
        if (point == null)
            return;

        weekPoint = point;
    }

    /// <summary>
    /// 약점포착 표시 연출 : 미사일 명중 시
    /// </summary>
    /// <param name="time"></param>
    public void OnWeakDisappear(float time)
    {
        // Guarded by the weak sprite's own state, so only the first call starts the fade; its
        // callback then deactivates the sprite.
        if (weekGageState == WeekGageState.FadeOut)
            return;

        if (weakSprite != null)
        {
            TweenAlpha fadeTween = TweenAlpha.Begin(weakSprite.gameObject, time, 0);
            if (fadeTween != null)
            {
                fadeTween.eventReceiver = gameObject;
                fadeTween.callWhenFinished = "CallBackWeakDisappear";
            }
        }
        weekGageState = WeekGageState.FadeOut;
    }
    #region member method - animation
    /// <summary>
    /// fade in 애니메이션 효과 : 처음 연출
    /// </summary>
    /// <param name="spr"></param>
    /// <returns></returns>
    System.Collections.IEnumerator FadeInAnim(UISprite spr)
    {
        // The starting alpha is the cap. dTime grows by 1/zoomTime per second, so with zoomTime
        // 0.5 the curve is read at 0.5 after 0.25 seconds; the loop ends when alpha reaches the
        // cap.
        float destValue = spr.alpha;
        float dTime = 0;
        float alpha = 0;
        while (alpha < destValue)
        {
            dTime += Time.deltaTime * (1 / zoomTime);
            alpha = Mathf.Lerp(0, 1, weakCurve.Evaluate(dTime));
            spr.alpha = Mathf.Min(alpha, destValue);
            yield return null;
        }
    }
    /// <summary>
    /// scale 을 줄이는 애니메이션 : 처음 연출
    /// </summary>
    /// <param name="spr"></param>
    /// <returns></returns>
    System.Collections.IEnumerator ScaleDownAnim(UISprite spr)
    {
        float dTime = 0;
        float coord = 8.0f;
        while (coord > 1)
        {
            dTime += Time.deltaTime * (1 / zoomTime);
            // Mathf.Lerp clamps its factor, so the scale reaches 1 once the curve reaches 1, and
            // Max stops any undershoot.
            coord = Mathf.Lerp(8.0f, 1, weakCurve.Evaluate(dTime));
            coord = Mathf.Max(coord, 1);
            spr.transform.localScale = new Vector3(coord, coord);

            yield return null;
        }
        if (spr == outerCircle)
            innerCircle.enabled = true;
    }

    /// <summary>
    /// focus ui효과 : 처음 연출
    /// </summary>
    /// <param name="spr"></param>
    /// <returns></returns>
    System.Collections.IEnumerator FadeOutAnim(UISprite spr)
    {
        float destValue = spr.alpha;
        float dTime = 0;
        float alpha = 1;
        while (alpha > 0)
        {
            dTime += Time.deltaTime * (1 / zoomTime);
            alpha = Mathf.Lerp(1, 0, weakCurve.Evaluate(dTime));
            spr.alpha = Mathf.Min(alpha, destValue);
            yield return null;
        }
    }
    System.Collections.IEnumerator ScaleUpAnim(UISprite spr)
    {
        float dTime = 0;
        float coord = 1.0f;
        while (coord < 4)
        {
            dTime += Time.deltaTime * (1 / zoomTime);
            coord = Mathf.Lerp(1, 4f, weakCurve.Evaluate(dTime));
            spr.transform.localScale = new Vector3(coord, coord);
            yield return null;
        }
    }
    /// <summary>
    /// 약점 포착문구 연출(anim)
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator WeakAnimStart()
    {
        weekGageState = WeekGageState.FadeIn;

        StartCoroutine("FadeInAnim", weakSprite);
        yield return StartCoroutine("ScaleDownAnim", weakSprite);

        // The copy is a child of this object, so it follows the marker. It starts at scale 1 with
        // the weak sprite's current alpha, which caps FadeOutAnim.
        UISprite focusSpr = NGUITools.AddChild(gameObject, weakSprite.gameObject).GetComponent<UISprite>();

        StartCoroutine("FadeOutAnim", focusSpr);
        StartCoroutine("ScaleUpAnim", focusSpr);
    }
    #endregion member method - animation

    /// <summary>
    /// Idle is the default value, so both state fields start in Idle.
    /// </summary>
    public enum WeekGageState
    {
        Idle,
        FadeIn,
        Animate,
        FadeOut,
    }
    #endregion member method

}
