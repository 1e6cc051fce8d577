/*
 * Plays the story animation after a fade-in, records in PlayerPrefs that it was shown, and then
 * moves to the Welcome scene. The move starts when skip is tapped or when the animation stops, and
 * each path clears isPlaying and tapFlag first. Welcome loads in the background and activates only
 * when the fade-out finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class Story : MonoBehaviour
{
    private const string STORY = "Story";

    public Animation anim;
    public Text skip;

    private AsyncOperation welcomeLoad;
    private bool isPlaying;
    private float alphaTime;
    /// <summary>
    /// Stays false until the fade-in completes, so taps on skip during the fade-in are ignored.
    /// </summary>
    private bool tapFlag;

    private void Awake()
    {
        isPlaying = true;
        tapFlag = false;
    }

    void Start()
    {
        PlayerPrefs.SetInt(STORY, 1);

        ButtonEvent.AddListener(skip.gameObject, (go) =>
        {
            if (tapFlag == true && go == skip.gameObject)
            {
                isPlaying = false;
                tapFlag = false;
                FadeOutToWelcome();
            }
        }, ButtonType.Button);

        Singleton<FadeManager>.Instance.FadeIn(() =>
        {
            tapFlag = true;
        });

        Singleton<TextManager>.Instance.LoadSaved();
        skip.text = Singleton<TextManager>.Instance.Get("Skip");
    }


    IEnumerator LoadWelcome()
    {
        welcomeLoad = SceneManager.LoadSceneAsync("Welcome");
        // Keeps the loaded scene inactive until the fade-out callback allows activation.
        welcomeLoad.allowSceneActivation = false;
        yield return new WaitForEndOfFrame();
    }

    void Update()
    {
        if (isPlaying && !anim.isPlaying)
        {
            isPlaying = false;
            tapFlag = false;
            FadeOutToWelcome();
        }

        UpdateSkipText();
    }

    private void FadeOutToWelcome()
    {
        // StartCoroutine runs LoadWelcome up to its first yield at once, so welcomeLoad is set
        // before the callback uses it.
        StartCoroutine(LoadWelcome());
        Singleton<FadeManager>.Instance.FadeOut(() =>
        {
            MusicManager.GetManager().Clear();
            welcomeLoad.allowSceneActivation = true;
        });
    }

    private void UpdateSkipText()
    {
        alphaTime += Time.deltaTime * 0.6f;
        // alphaTime grows by 0.6 per second, so alpha dips from 1.0 to 0.3 when alphaTime is 0.5
        // and comes back, once every 1/0.6 ≈ 1.67 seconds.
        float alpha = 1.0f - 0.7f * Mathf.Abs(Mathf.Sin(Mathf.PI * alphaTime));
        SimpleApi.SetAlpha(skip, alpha);
    }
}
