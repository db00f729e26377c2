using UnityEngine;
using CyvaNor.Declarations.Enumeration;

/// <summary>
/// The aiming cross: it follows the cursor AimControl feeds it, takes the colour of the aim's
/// grade, zooms in a step each aimZoomLerpTime seconds of aiming, and shows the grade when the
/// strike is made.
/// </summary>
public class AimingController : MonoBehaviour
{
    public UISprite aimCross;
    public UISprite resultSprite;

    [HideInInspector]
    public Vector3 cursorPos;
    [HideInInspector]
    public float aimZoomLerpTime = 0.5f;

    private float aimTime;

    public AimZoomState CurrentZoomState
    {
        get
        {
            int step = aimZoomLerpTime > 0f ? (int)(aimTime / aimZoomLerpTime) : (int)AimZoomState.Zoom3;
            return (AimZoomState)Mathf.Min(step, (int)AimZoomState.Zoom3);
        }
    }

    void OnEnable()
    {
        aimTime = 0f;
        resultSprite.alpha = 0f;
    }

    void Update()
    {
        aimTime += Time.deltaTime;
    }

    // The cursor is in screen pixels and the UI root is centred on the screen.
    void LateUpdate()
    {
        aimCross.transform.localPosition = new Vector3(cursorPos.x - Screen.width / 2, cursorPos.y - Screen.height / 2, 0f);
    }

    public void SetAimCrossColor(AimRangeType range)
    {
        switch (range)
        {
            case AimRangeType.Perfect: aimCross.color = Color.green; break;
            case AimRangeType.Normal: aimCross.color = Color.white; break;
            default: aimCross.color = Color.red; break;
        }
    }

    public void OnAimingFinished(AimRangeType range)
    {
        resultSprite.spriteName = string.Format("aim_{0}", range.ToString().ToLower());
        resultSprite.alpha = 1f;
    }
}
