/*
 * Holds loading-screen state and switches the current camera's follower logic. Reset turns off
 * postCamera and camSim and deactivates the current camera's object. DismissLoadingScreen turns
 * both flags back on without reactivating that object. FinishUnload hides the overlay by zeroing
 * its alpha, and OnFinishLoading only records that loading finished.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class LoadingUI : MonoBehaviour
{
    public static LoadingUI instance;

    public CanvasGroup cg;

    public GameObject eaTextWarning;

    [NonSerialized]
    public bool confirmedLoad;

    public bool _loaded;

    [SerializeField]
    public CanvasGroup loadIndication;

    [SerializeField]
    public CanvasGroup finishedLoadingKeyboard;

    [SerializeField]
    public CanvasGroup finishedLoadingController;

    [SerializeField]
    public RectTransform topLevelRect;

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void OnFinishLoading()
    {
        this._loaded = true;
    }

    public void Reset()
    {
        CameraMainLogic componentInChildren = global::CameraSystem.currentCamera.camFollower.GetComponent<CameraMainLogic>();
        componentInChildren.postCamera = false;
        componentInChildren.camSim = false;
        // Only the camera object is deactivated; DismissLoadingScreen does not set it active
        // again.
        global::CameraSystem.currentCamera.gameObject.SetActive(false);
    }

    public void DismissLoadingScreen()
    {
        CameraMainLogic componentInChildren = global::CameraSystem.currentCamera.camFollower.GetComponent<CameraMainLogic>();
        componentInChildren.postCamera = true;
        componentInChildren.camSim = true;
    }

    public void FinishUnload()
    {
        this.cg.alpha = 0f;
    }
}
