using System;
using System.Collections.Generic;
using UnityEngine;
using CyvaNor.Pattern;

/// <summary>
/// First-time tutorials. Each shows once, from its prefab under the UI root; closing it saves its
/// PlayerPrefs flag and calls back. Once done, a call back comes at once, and a repeat call while
/// it is open is ignored.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static Dictionary<string, GameObject> openTutorials = new Dictionary<string, GameObject>();

    private string tutorialName;
    private Action onClosed;

    public static void ShowInputTutorial(Action callback)
    {
        Show("input", callback);
    }

    /// <summary>
    /// The aim pauses the riders while this one is open, so closing it resumes them.
    /// </summary>
    public static void ShowAttackTutorial(Action callback)
    {
        Show("attack", () =>
        {
            Manager<SceneManager>.instance.SendMessageToScene("OnResume", 1f);
            callback();
        });
    }

    public static bool Completed(string name)
    {
        return PlayerPrefs.GetInt("game_tutorial_" + name, 0) == 1;
    }

    public static void Show(string name, Action callback)
    {
        if (Completed(name))
        {
            callback();
            return;
        }

        if (openTutorials.ContainsKey(name) && openTutorials[name] != null)
            return;

        GameObject prefab = AssetManager.instance.GetAssetInCache<GameObject>("prefabs/ui/tutorial/ui_tutorial_" + name);
        GameObject go = NGUITools.AddChild(MonoSingleton<UIManager>.Instance.RootObject, prefab);
        TutorialManager tutorial = go.GetComponent<TutorialManager>();
        tutorial.tutorialName = name;
        tutorial.onClosed = callback;
        openTutorials[name] = go;
    }

    public void OnCloseClick()
    {
        PlayerPrefs.SetInt("game_tutorial_" + tutorialName, 1);
        openTutorials.Remove(tutorialName);
        NGUITools.Destroy(gameObject);
        AudioManager.instance.Play2DAudio(200);

        if (onClosed != null)
        {
            onClosed();
        }
    }
}
