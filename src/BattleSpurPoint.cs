/*
 * Shows the player's move speed, a floating "+N" popup for each change, and a green or red tint
 * depending on whether the player is at least as fast as the rival. Start caches both Ability
 * components and draws once, and OnUpdateSpeed redraws. The popup prefab is loaded on enable and
 * released on disable.
 */
using UnityEngine;
using CyvaNor.Pattern;

public class BattleSpurPoint : MonoBehaviour
{
    public UILabel speedLabel;      //속도
    public UISprite speedSprite;    //속도 스프라이트

    Ability ability;                //캐릭터 능력치
    Ability rivalAbility;           //상대 캐릭터 능력치

    private float               currentSpeed;                 //표시할 스피드값
    private GameObject          addSpeedPrefab;          //증가된 속도 표시 라벨

    void OnEnable()
    {
        if (addSpeedPrefab == null)
        {
            addSpeedPrefab = CyvaNor.Pattern.Singleton<AssetManager>.instance.GetAsset<GameObject>("prefabs/ui/battle/controller/ui_battle_spur_add_point");
        }
    }

    void OnDisable()
    {
        if (addSpeedPrefab != null)
        {
            addSpeedPrefab = null;
        }
    }
    void Start()
    {
        var playerObj = CyvaNor.Pattern.Manager<SceneManager>.instance.PlayerObject;
        if (playerObj != null)
        {
            ability = playerObj.GetComponent<Ability>();
        }

        var rivalObj = CyvaNor.Pattern.Manager<SceneManager>.instance.RivalObject;
        if (rivalObj != null)
        {
            rivalAbility = rivalObj.GetComponent<Ability>();
        }

        OnUpdateSpeed();

    }

    void OnUpdateSpeed()
    {
        // Does nothing until both abilities were found in Start.
        if (ability == null || rivalAbility == null)
            return;

        //증가된 스피드 표시
        var addObj = NGUITools.AddChild(gameObject, addSpeedPrefab, addSpeedPrefab.transform.localPosition, Quaternion.identity);
        if (addObj != null)
        {
            // The gain is measured against the last shown speed, which starts at 0, so the first
            // popup shows the full speed. The cast truncates, so 120.7 becomes "+120". Each popup
            // is destroyed after two seconds.
            var speed = ability.CurMoveSpeed - currentSpeed;
            var label = addObj.GetComponent<UILabel>();
            NGUIToolsEx.SetLabelText(label, string.Format("+{0}", (int)speed));

            NGUIToolsEx.Destroy(addObj, 2f);
        }

        //속도 표시
        NGUIToolsEx.SetLabelText(speedLabel, (int)ability.CurMoveSpeed);

        //양쪽을 비교해서 현재 캐릭터가 우세다 -> 초록
        //현재 캐릭터가 열세다 -> 빨강
        Color c = speedSprite.color;
        // Only RGB is replaced, so the sprite keeps its alpha; a tie counts as green.
        if (ability.CurMoveSpeed >= rivalAbility.CurMoveSpeed)
        {
            //green
            c.r = Color.green.r;
            c.g = Color.green.g;
            c.b = Color.green.b;
        }
        else
        {
            //red
            c.r = Color.red.r;
            c.g = Color.red.g;
            c.b = Color.red.b;
        }

        speedSprite.color = c;


        //현재 스피드값 갱신
        currentSpeed = ability.CurMoveSpeed;
    }
}
