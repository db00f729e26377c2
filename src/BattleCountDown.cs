/*
 * Drives the battle start countdown UI. Enabling the object hides every sprite and fades the three
 * frames in. OnStart then waits, shows the countdown sprite and starts one alpha tween per count
 * sprite. Each tween's finish callback advances the countdown image from "ready_3" through
 * "ready_2" and "ready_1" to "ready_go". SetPerfect overlays a one-time booster verdict label on
 * top.
 */
using CyvaNor.Declarations.Enumeration;
using UnityEngine;

public class BattleCountDown : MonoBehaviour
{
    public UISprite firstCountSpr;
    public UISprite secondCountSpr;
    public UISprite thirdCountSpr;
    public UISprite firstFrameSpr;
    public UISprite secondFrameSpr;
    public UISprite thirdFrameSpr;

    public UISprite countDownSpr;
    public UISprite boostLabelSpr;

    System.Collections.IEnumerator OnDelayStart(float delay)
    {
        yield return new WaitForSeconds(delay);

        countDownSpr.alpha = 1;

        SetSpriteName(countDownSpr, "ready_3");
        // The three tweens differ only in their second argument (0.7, 1.7, 2.7). Each reports back
        // to OnCountStepFinished on this object, which tells them apart by the tweened game
        // object.
        NGUIToolsEx.BeginTweenAlpha(firstCountSpr.gameObject, 0.7f, 0.3f, 0f, 0.7058824f, gameObject, "OnCountStepFinished");
        NGUIToolsEx.BeginTweenAlpha(secondCountSpr.gameObject, 1.7f, 0.3f, 0f, 0.7058824f, gameObject, "OnCountStepFinished");
        NGUIToolsEx.BeginTweenAlpha(thirdCountSpr.gameObject, 2.7f, 0.3f, 0f, 0.7058824f, gameObject, "OnCountStepFinished");
    }

    /// <summary>
    /// 이팩트 시작
    /// </summary>
    /// <param name="delay"></param>
    public void OnStart(float delay)
    {
        StartCoroutine(OnDelayStart(delay));
    }

    void OnEnable()
    {
        // Every alpha is zeroed so a re-enabled countdown starts blank, and SetPerfect relies on
        // the label's alpha being 0 to act only once per enable.
        boostLabelSpr.alpha = 0;
        countDownSpr.alpha = 0;
        firstCountSpr.alpha = 0;
        secondCountSpr.alpha = 0;
        thirdCountSpr.alpha = 0;
        firstFrameSpr.alpha = 0;
        secondFrameSpr.alpha = 0;
        thirdFrameSpr.alpha = 0;

        NGUIToolsEx.BeginTweenAlpha(firstFrameSpr.gameObject, 0, 0.5f, 0f, 1f);
        NGUIToolsEx.BeginTweenAlpha(secondFrameSpr.gameObject, 0, 0.5f, 0f, 1f);
        NGUIToolsEx.BeginTweenAlpha(thirdFrameSpr.gameObject, 0, 0.5f, 0f, 1f);
    }

    public void SetPerfect(BoosterType type)
    {
        if (boostLabelSpr.alpha == 0)
        {
            boostLabelSpr.alpha = 1;
            // The label pops in at four times its size and shrinks to normal over 0.2 seconds; any
            // type other than Perfect shows "bad".
            boostLabelSpr.transform.localScale = Vector3.one * 4;
            TweenScale.Begin(boostLabelSpr.gameObject, 0.2f, Vector3.one);
            if (type == BoosterType.Perfect)
            {
                SetSpriteName(boostLabelSpr, "perfectstart");
            }
            else
            {
                SetSpriteName(boostLabelSpr, "bad");
            }
        }
    }
    private void OnCountStepFinished(UITweener tweener)
    {
        if (tweener.gameObject == firstCountSpr.gameObject)
        { 
            SetSpriteName(countDownSpr, "ready_2");
        }
        else if (tweener.gameObject == secondCountSpr.gameObject)
        {
            SetSpriteName(countDownSpr, "ready_1");
        }
        else if (tweener.gameObject == thirdCountSpr.gameObject)
        {
            SetSpriteName(countDownSpr, "ready_go");
        }
        // The sound plays on every finished step, including one that matches no count sprite.
        CyvaNor.Pattern.Manager<AudioManager>.instance.Play2DAudio(204);
    }

    void SetSpriteName(UISprite spr, string name, bool pixel = true)
    {
        if (spr != null)
        {
            spr.spriteName = name;
            if (pixel)
                spr.MakePixelPerfect();
        }
    }
}
