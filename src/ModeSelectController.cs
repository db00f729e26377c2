/*
 * Sets up the mode selection window. Start finds the close button inside the title bar and the
 * victories count label under the hero battle button, then registers the click handlers. Each mode
 * button posts a SelectStage message for the waiting room with its mode, and close asks the UI
 * manager to destroy the window; only close and hero battle also play a sound.
 */
using UnityEngine;
using CyvaNor.Pattern;
using CyvaNor.Message;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;

public class ModeSelectController : MonoBehaviour
{
    // reference from unity editor
    public GameObject titleBar;

    public GameObject heroBattleBtn;
    public GameObject bossraidBtn;
    public GameObject tournamentBtn;

    private UIButtonColor closeBtn;

    // Use this for initialization
    void Start()
    {
        // FindChildObject results are used without a null check, so the title bar and hero button
        // must contain children with these exact names.
        closeBtn = titleBar.FindChildObject("title_close_button").GetComponent<UIButtonColor>();

        UILabel heroCount = heroBattleBtn.FindChildObject("victories_count").GetComponent<UILabel>();
        heroCount.text = "112";

        UIEventListener.Get(closeBtn.gameObject).onClick += OnCloseBtnClick;
        UIEventListener.Get(heroBattleBtn).onClick += OnHeroBattleBtnClick;
        UIEventListener.Get(bossraidBtn).onClick += OnBossBattleBtnClick;
        UIEventListener.Get(tournamentBtn).onClick += OnTournamentBtnClick;
    }			

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCloseBtnClick(GameObject go)
    {
        MonoSingleton<UIManager>.Instance.DestroyModeSelectWindow();

        Manager<AudioManager>.instance.Play2DAudio(200); 
    }

    private void OnHeroBattleBtnClick(GameObject go)
    {
        SelectStage request = new SelectStage();
        request.stage = SceneType.WaitingRoom;
        request.mode = ModeType.HeroBattle;

        MessageHandler.PostMessage(request);
        Manager<AudioManager>.instance.Play2DAudio(200); 
    }

    private void OnBossBattleBtnClick(GameObject go)
    {
        MessageHandler.PostMessage(new SelectStage() { stage = SceneType.WaitingRoom, mode = ModeType.BossBattle });
    }

    private void OnTournamentBtnClick(GameObject go)
    {
        // The tournament button requests the Practice mode.
        MessageHandler.PostMessage(new SelectStage() { stage = SceneType.WaitingRoom, mode = ModeType.Practice});
    }
}
