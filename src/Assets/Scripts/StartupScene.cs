/*
 * Runs the boot scene. AppSettings is initialised before the splash screen. A coroutine started in
 * Start then waits at least two real-time seconds and keeps the disclaimer up for
 * disclaimerShowTime seconds. After that it calls MainGameManager.LoadMenu and loads the resource
 * scene asynchronously. Awake decides whether the disclaimer is shown, so it must run before
 * LoadMenu reaches its second loop. Once the load reports 0.9 progress, the throbber appears and
 * StartApp.FinishInit runs.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;

public class StartupScene : MonoBehaviour
{
    public Transform throbber;
    public Transform gamePreviewDisclaimer;

    public float disclaimerShowTime;

    /// <summary>
    /// BeforeSplashScreen runs before the first scene loads, so AppSettings.Init has run before
    /// Awake reads AppSettings.current.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
    public static void InitAppSettings()
    {
        AppSettings.Init();
    }

    public void Awake()
    {
        // The throbber stays hidden until LoadMenu sees the resource scene load at 0.9 or more.
        throbber.gameObject.SetActive(false);

        // The disclaimer is hidden only when the lab flag is false and the trademark screen has
        // been seen; only then does LoadMenu skip its disclaimer wait.
        if ( LabConstants.lab_hasViewedSplashJaltalixStudiosTmk ||
             !AppSettings.current.hasSeenTrademarkScreen )
        {
            gamePreviewDisclaimer.gameObject.SetActive(true);
        }
        else
        {
            gamePreviewDisclaimer.gameObject.SetActive(false);   
        }
    }

    public void Start()
    {
        StartCoroutine( LoadMenu() );
    }

    public IEnumerator LoadMenu()
    {
        // Unscaled time is used, so a changed Time.timeScale does not stretch or shrink this
        // two-second minimum.
        float minTime = 2;

        while ( minTime > 0 )
        {
            minTime -= Time.unscaledDeltaTime;
            
            yield return null;
        }
        
        float disclaimerTime = 0;
        // The loop ends as soon as the disclaimer is inactive. With disclaimerShowTime 3, it hides
        // about 3 seconds after the 2-second minimum; with 0 or less, it hides on the first pass.
        while (gamePreviewDisclaimer.gameObject.activeInHierarchy)
        {
            disclaimerTime += Time.unscaledDeltaTime;
            if (disclaimerTime >= disclaimerShowTime) gamePreviewDisclaimer.gameObject.SetActive(false);
            yield return null;
        }
        
        MainGameManager.LoadMenu();
        
        // t caps this final polling at 10 unscaled seconds. Since the loop below exits only at
        // progress 0.9 or more, the first pass of the last loop already meets its check.
        float t = 10;
        var async = SceneManager.LoadSceneAsync(LabConstants.resourceScene);
        async.allowSceneActivation = true;

        // Progress is polled every three seconds of scaled time, unlike the unscaled timers around
        // it.
        while ( async.progress < 0.9f )
        {
            yield return new WaitForSeconds(3);
        }

        while ( t > 0 )
        {
            t -= Time.unscaledDeltaTime;

            if (async.progress >= 0.9f)
            {
                throbber.gameObject.SetActive(true);
                StartApp.FinishInit( null );
                yield break;
            }
            
            yield return null;
        }
    }
}
