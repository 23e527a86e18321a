/*
 * Shows a machine-damaged message and slides a pip between two fixed anchored positions according
 * to the damage count held by GameState's damage manager. LateUpdate polls the count every frame
 * and starts SlidePipIn or SlidePipOut, using pipRoutine so that only one slide started there runs
 * at a time; wasOut records which end the pip last reached. While the pip already matches the
 * damage state, a timer replays the matching slide each time it passes 3 seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MachineDamageUI : MonoBehaviour {

    [SerializeField]
    public RectTransform pipXFM;
    [SerializeField]
    public AnimationCurve pipAnimCurve;
    [SerializeField]
    public float animTime;
    [SerializeField]
    public float pipDelay;

    [SerializeField]
    public TextMeshProUGUI machineDamagedText;

    /// <summary>
    /// Read live on each access; any value above 0 counts as damaged.
    /// </summary>
    public int numDamaged {
        get => GameState.instance.damageManager.numDamaged;
    }

    public bool isDamaged {
        get => numDamaged > 0;
    }

    public float xMovement;
    public Vector2 targetPosn;

    public bool wasOut;
    public bool timerGoing;
    public float timeElapsed;

    public bool wasDamaged;

    private Coroutine pipRoutine;

    //show machine damaged text - without specifying which machine
    //handling multiple machines damaged

    public void Start() {
        machineDamagedText.enabled = false;
    }

    public void OnDisable() {
        // A coroutine stopped along with its object never reaches the line that clears pipRoutine,
        // so it is cleared here to let LateUpdate start a new slide later.
        pipRoutine = null;
    }

    public void LateUpdate() {
        if (isDamaged == true) {
            machineDamagedText.enabled = true;

            // Damage while the pip is not yet out starts the slide in; the ?? keeps a running
            // slide from being started a second time.
            if (wasOut == false)
                pipRoutine = pipRoutine ?? StartCoroutine(SlidePipIn());
            else 
                timerGoing = true;
        } else {
            if (wasOut == true)
                pipRoutine = pipRoutine ?? StartCoroutine(SlidePipOut());
            else
                timerGoing = true;
        }

        if (timerGoing) {
            // Once the timer exceeds 3 seconds, the slide for the current state is started again
            // outside the pipRoutine guard and the timer restarts.
            if (timeElapsed > 3f) {
                if (isDamaged == true)
                    StartCoroutine(SlidePipIn());
                else
                    StartCoroutine(SlidePipOut());

                timerGoing = false;
                timeElapsed = 0;
            } else {
                timeElapsed += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Moves the pip along the animation curve over animTime seconds, then marks it out and arms
    /// the timer; with animTime of 0 or less the loop body never runs.
    /// </summary>
    public IEnumerator SlidePipIn() {
        float elapsed = 0;
        while (elapsed < animTime) {
            elapsed = elapsed + Time.deltaTime;
            float percent = Mathf.Clamp01(elapsed / animTime);
            float curveT = pipAnimCurve.Evaluate(percent);

            pipXFM.anchoredPosition = Vector2.Lerp(
                new Vector2(-445.6f, -157f),
                new Vector2(-569.8765f, -157f),
                curveT
            );
            yield return null;
        }

        timerGoing = true;
        wasOut = true;
        pipRoutine = null;
    }

    public IEnumerator SlidePipOut() {
        float elapsed = 0;
        while (elapsed < animTime) {
            elapsed = elapsed + Time.deltaTime;
            float percent = Mathf.Clamp01(elapsed / animTime);
            float curveT = pipAnimCurve.Evaluate(percent);

            pipXFM.anchoredPosition = Vector2.Lerp(
                new Vector2(-569.8765f, -157f),
                new Vector2(-445.6f, -157f),
                curveT
            );
            yield return null;
        }

        // The message is hidden only after the pip has finished sliding back.
        machineDamagedText.enabled = false;

        wasOut = false;
        wasDamaged = false;
        timerGoing = false;
        timeElapsed = 0;
        pipRoutine = null;
    }
}
