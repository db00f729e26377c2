/*
 * Shows player and rival names and health bars. Both are filled from the scene's player and rival
 * objects on enable. OnAttack and OnDamage later reread the rival's or player's Ability and push
 * the new ratio into the matching bar.
 */
using UnityEngine;

public class BattleHpBar : MonoBehaviour
{
    public UIProgressBarEx playerHpBar;
    public UILabel         playerNameLabel;

    public UIProgressBarEx rivalHpBar;
    public UILabel         rivalNameLabel;

    void OnEnable()
    {
        GameObject playerObj = CyvaNor.Pattern.Manager <SceneManager>.instance.PlayerObject;
        if (playerObj != null)
        {
            SetHpBar(playerObj, playerHpBar, playerNameLabel);
        }
        GameObject rivalObj  = CyvaNor.Pattern.Manager <SceneManager>.instance.RivalObject;
        if (rivalObj != null)
        {
            SetHpBar(rivalObj, rivalHpBar, rivalNameLabel);
        }
    }

    void OnAttack(float curHp)
    {
        GameObject rivalObj = CyvaNor.Pattern.Manager<SceneManager>.instance.RivalObject;

        var rivalAbility = rivalObj.GetComponent<Ability>();
        // The ratio comes from the rival's Ability, not from the argument. A zero CurHp
        // short-circuits to 0, and RivalObject must exist with an Ability attached.
        var hpRate = rivalAbility.CurHp == 0 ? 0 : rivalAbility.CurHp / rivalAbility.MaxHp;
        SetHpRate(rivalHpBar, hpRate);
    }

    void OnDamage(float curHp)
    {
        GameObject playerObj = CyvaNor.Pattern.Manager<SceneManager>.instance.PlayerObject;

        var playerAbility = playerObj.GetComponent<Ability>();
        var hpRate = playerAbility.CurHp == 0 ? 0 : playerAbility.CurHp / playerAbility.MaxHp;

        SetHpRate(playerHpBar, hpRate);
    }

    void SetHpBar(GameObject obj, UIProgressBarEx hpBar, UILabel nameLabel)
    {
        var common = obj.GetComponent<Common>();
        NGUIToolsEx.SetLabelText(nameLabel, common.NickName);
        if (hpBar != null)
        {

            var ability = obj.GetComponent<Ability>();

            // mAmount receives MaxHp and the lerp settings are fixed before the first ratio is
            // applied.
            hpBar.mAmount = ability.MaxHp;
            hpBar.mCompDalta = 0;
            hpBar.mCompLerpPow = 2;
            hpBar.mValueLerpPow = 10;

            var hpRate = ability.CurHp == 0 ? 0 : ability.CurHp / ability.MaxHp;

            SetHpRate(hpBar, hpRate);
        }
    }

    void SetHpRate(UIProgressBarEx hpBar, float hpRate)
    {
        if (hpBar == null)
            return;
        // value and comparison get the same ratio, and the bar is activated in case it starts
        // hidden.
        hpBar.value = hpRate;
        hpBar.comparison = hpRate;
        hpBar.gameObject.SetActive(true);
    }
}
