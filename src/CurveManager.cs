using UnityEngine;

/// <summary>
/// The battle level's curves: the rival's two dodge curves (its DodgeMoveCurve), the defeat
/// slow-motion speed and the strike gauge's closing. Reached through the static instance.
/// </summary>
public class CurveManager : MonoBehaviour
{
    public static CurveManager instance = null;

    public DodgeMoveCurve dodgeMoveCurve;
    public AnimationCurve defeatAnimSpeedCurve;
    public AnimationCurve aimAttackTimeCurve;

    void Awake()
    {
        instance = this;
    }

    public float GetDodgeMoveEvaluate(int index, float time)
    {
        return dodgeMoveCurve.curves[index].Evaluate(time);
    }

    public float GetDefeatAnimSpeedCurveEvaluate(float time)
    {
        return defeatAnimSpeedCurve.Evaluate(time);
    }

    public float GetAimAttackTimeCurveEvaluate(float time)
    {
        return aimAttackTimeCurve.Evaluate(time);
    }
}
