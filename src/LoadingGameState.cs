/*
 * Loading state with no behaviour of its own beyond the base state's enter, update and exit; its
 * only step is OnLoadComplete, which queues a deferred switch to AuthGameState.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;


public class LoadingGameState : GameState
{
    // 생성자
    public LoadingGameState(MonoBehaviour fsm) : base(fsm)
    {
    }

    // State OnEnter
    public override bool OnEnter()
    {
        // A false from the base OnEnter is passed through unchanged.
        if (!base.OnEnter())
        {
            return false;
        }

        return true;
    }

    // Update
    public override bool Update()
    {
        base.Update();
        
        return true;
    }

    // State OnExit
    public override bool OnExit()
    {
        if (!base.OnExit())
        {
            return false;
        }

        return true;
    }


    // 로딩 완료.
    public void OnLoadComplete()
    {
        // 로그인으로 전환
        base.NextState<AuthGameState>();
    }
}
