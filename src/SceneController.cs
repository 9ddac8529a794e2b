/*
 * Scene changes go through static LoadScene, which calls UIManager.Clear before Unity loads the
 * scene. LoadSceneFadeInOut makes that same call after waiting FadeTime seconds, in a coroutine on
 * this singleton.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galrinex.VrPlayer.Internal;

/// <summary>
/// Changes scenes; LoadSceneFadeInOut lets the view fade out for a moment first.
/// </summary>
public class SceneController : Singleton<SceneController>
{
    private const float FadeTime = 0.5f;

    protected override void Awake()
    {
        base.Awake();
        // The object is kept across loads, so it survives every scene change it starts.
        DontDestroyOnLoad(gameObject);
    }

    public static void LoadScene(string sceneName)
    {
        LogUtil.Log("LoadScene:", sceneName);
        UIManager.Clear();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadSceneFadeInOut(string sceneName)
    {
        StartCoroutine(FadeAndLoad(sceneName));
    }

    IEnumerator FadeAndLoad(string sceneName)
    {
        yield return Yielders.GetWaitForSeconds(FadeTime);
        LoadScene(sceneName);
    }
}
