/*
 * Runs a cutscene script as a coroutine. Each string in script is split on ';' into an operation
 * name followed by its arguments, and a switch runs the matching step: camera pans, shakes and
 * snaps, post-processing changes, seating the player, sounds, flares, delays, nested random cuts
 * or starting a quest. Steps that animate yield frames or nested routines, so each command
 * finishes before the next starts. Commands share focusPoints, filled by CREATECAMERAEMPTY and
 * read by the pan and snap steps. They also share the post-processing effects looked up once at
 * the start, and cutsceneProgress, the index of the current command.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Rendering.PostProcessing;

[CreateAssetMenu(fileName = "New Cutscene", menuName = "Quest System/Cutscene")]
public class Cutscene : ScriptableObject
{
    /// <summary>
    /// Each entry reads "NAME;arg;arg", for example "RANDOMDELAY;1,3" or "CAMERASHAKE;1;0.5;10".
    /// Arguments go through int, float or bool Parse, so a malformed or missing field throws and
    /// stops the coroutine.
    /// </summary>
    public string[] script;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Run(QuestData quest)
    {
        // Captured once, so CREATECAMERAEMPTY uses the quest target as it was when Run began.
        var startingTargetPosition = quest.rootQuest.questTarget;

        PostProcessVolume postProcess = null;

        // The effects are looked up once. Any that are missing stay null, and the steps that
        // adjust them skip them.
        if (Player.instance.cam.TryGetComponent(out Camera camera))
        {
            camera.TryGetComponent(out postProcess);
        }

        LensDistortion lensDistortion = null;
        ChromaticAberration chromaticAberration = null;
        MotionBlur motionBlur = null;
        Vignette vignette = null;

        if (postProcess && postProcess.profile)
        {
            postProcess.profile.TryGetSettings(out lensDistortion);
            postProcess.profile.TryGetSettings(out chromaticAberration);
            postProcess.profile.TryGetSettings(out motionBlur);
            postProcess.profile.TryGetSettings(out vignette);
        }

        var focusPoints = new List<GameObject>();

        var isLookingAtPlayer = false;

        // Counts every command, including unknown ones, and advances after each step.
        // APPLYFLAREEFFECT uses it to find its end point.
        var cutsceneProgress = 0;

        foreach (var command in script)
        {
            var commandSplit = command.Split(';');

            switch (commandSplit[0])
            {
                // An unknown name is logged and skipped; the script carries on and the progress
                // counter still advances.
                default:
                {
                    Debug.LogError($"CUTSCENE OPERATION '{commandSplit[0]}' DOES NOT EXIST!");
                    break;
                }

                // The argument reads "chance:cmd~cmd|chance:cmd". Example:
                // "EXECUTECUT;50:A~B|50:C" gives two cuts, chance 50 with commands A and B, and
                // chance 50 with C. The line was already split on ';', and only the second field
                // is read, so nested commands can't contain ';'.
                case "EXECUTECUT":
                {
                    var selStructs = commandSplit[1].Split('|');

                    var resolvedCuts = new SelectorCut[selStructs.Length];

                    for (var i = 0; i < selStructs.Length; i++)
                    {
                        var selStruct = selStructs[i];

                        var selStructSplit = selStruct.Split(':');

                        var resolvedCut = resolvedCuts[i] = new SelectorCut();

                        resolvedCut.chance = int.Parse(selStructSplit[0]);

                        resolvedCut.commands = selStructSplit[1].Split('~');
                    }

                    yield return QuestData.RunSelectedCut(resolvedCuts, quest);
                    break;
                }

                // "start" adds the camera's current pose as a new point; when it's the first point
                // added, SNAPCAMERAPOSEBACK later returns the camera there. Any other argument
                // adds the quest target. Without a target it adds the quest system's object, or
                // else a new dummy at the player camera's position.
                case "CREATECAMERAEMPTY":
                {
                    var splitOne = commandSplit[1];

                    if (splitOne == "start")
                    {
                        var endingLerpPoint = new GameObject("LerpPoint");
                        endingLerpPoint.transform.position = Player.instance.cam.transform.position;
                        endingLerpPoint.transform.rotation = Player.instance.cam.transform.rotation;

                        focusPoints.Add(endingLerpPoint);
                    }
                    else
                    {
                        if (startingTargetPosition == null)
                        {
                            GameObject focusObj;

                            if (PlayerQuestSystem.instance)
                            {
                                focusObj = PlayerQuestSystem.instance.gameObject;
                            }
                            else
                            {
                                focusObj = new GameObject("PlayerPositionDummy");
                                focusObj.transform.position = Player.instance.fpcontroller.cam.transform.position;
                            }
                            
                            focusPoints.Add(focusObj);
                        }

                        else
                        {
                            focusPoints.Add(startingTargetPosition.gameObject);
                        }
                    }

                    break;
                }

                // "start" spawns the body at the player, then shows the quest's "Chair" child and
                // enables its Animator. Any other argument moves that spawned body onto the chair,
                // so it needs an earlier "start" call.
                case "SITPLAYERDOWN":
                {
                    var chair = quest.rootQuest.transform.Find("Chair");
                    var splitOne = commandSplit[1];

                    if (splitOne == "start")
                    {
                        QuestSpawnManager.SpawnObjectFromProperties("Particular Body", Player.instance.transform);
                        
                        chair.gameObject.SetActive(true);
                        chair.GetComponent<Animator>().enabled = true;

                        if (General.GetRandomNumber(0, 1) == 0)
                        {
                            if (quest.rootQuest.TryGetComponent(out MultiSoundDistributionSystem multiSoundSystem))
                                Player.instance.TriggerMultiSoundSystem(multiSoundSystem);
                        }
                    }
                    else
                    {
                        QuestSpawnManager.spawnedObjects["Particular Body"].transform.parent = chair;
                        QuestSpawnManager.spawnedObjects["Particular Body"].transform.position = chair.position;
                    }

                    break;
                }

                // Removes the spawned body and hides the chair again.
                case "SITPLAYERUP":
                {
                    QuestSpawnManager.DestroyObjectFromProperties("Particular Body");

                    var chair = quest.rootQuest.transform.Find("Chair");

                    chair.gameObject.SetActive(false);

                    break;
                }

                // The index must be below the root quest's audio map count, or nothing plays. When
                // in range, the source at that index is played through the ScriptObjSystem found
                // under the root.
                case "PLAYSOUND":
                {
                    var computerSoundStart = commandSplit[1];

                    var num = int.Parse(computerSoundStart);

                    if (quest.rootQuest.audioScriptObject)
                    {
                        if (quest.rootQuest.audioScriptObject.audioSourceMap.Count > num)
                        {
                            quest.rootQuest.GetComponentInChildren<ScriptObjSystem>().audioScriptObject.audioSourceMap[num].Play();
                        }
                    }
                    break;
                }

                // Format is "APPLYFLAREEFFECT;name[;true]". The named scene object's LensFlare
                // fades in. The script then waits on a child of the quest root named
                // "CUTSCENE_BUTTON_POINT_" plus the current command index; for example, the fourth
                // command looks for "CUTSCENE_BUTTON_POINT_3". That child must exist, and when
                // several match, the last one wins.
                case "APPLYFLAREEFFECT":
                {
                    var flareTransform = commandSplit[1];

                    var flareEffect = GameManager.GetObjectInScene(flareTransform).GetComponent<LensFlare>();

                    GameObject endFlarePoint = null;
                    LensFlare flareEffect2 = null;

                    var forceFocus = false;

                    if (commandSplit.Length == 3)
                    {
                        // Only the exact text "true" turns forced focus on.
                        forceFocus = commandSplit[2] == "true";
                    }

                    for (var i = 0; i < quest.rootQuest.transform.childCount; i++)
                    {
                        var childObj = quest.rootQuest.transform.GetChild(i).gameObject;

                        if (childObj.gameObject.name == "CUTSCENE_BUTTON_POINT_" + cutsceneProgress)
                        {
                            flareEffect2 = childObj.gameObject.GetComponent<LensFlare>();
                            endFlarePoint = childObj.gameObject;
                        }
                    }

                    var animatingFlare = false;

                    flareEffect.gameObject.SetActive(true);

                    flareEffect.brightness = 0f;

                    while (!animatingFlare)
                    {
                        if (forceFocus)
                        {
                            Player.instance.fpcontroller.lookAtTarget.transform.position = flareEffect.transform.position;
                        }
                        else
                        {
                            // A positive dot product means the flare lies less than 90 degrees
                            // from the camera's forward direction, so the view is steered only
                            // toward a target already in front. forceFocus skips this test.
                            if (Vector3.Dot(
                                Vector3.Normalize(flareEffect.transform.position - Player.instance.fpcontroller.cam.transform.position), 
                                Player.instance.fpcontroller.cam.transform.forward) > 0)
                            {
                                Player.instance.fpcontroller.lookAtTarget.transform.position = flareEffect.transform.position;
                            }
                        }

                        // Brightness grows by elapsed time, so the fade from 0 to 1 takes about
                        // one second at any frame rate.
                        flareEffect.brightness += Time.deltaTime;

                        animatingFlare = flareEffect.brightness >= 1;

                        yield return null;
                    }

                    flareEffect2.gameObject.SetActive(true);

                    flareEffect.brightness = 0.12f;

                    // Repeats every frame until flareEffect2 compares equal to null, which for a
                    // Unity object also holds once it is destroyed. Nothing in this loop destroys
                    // it, so the cutscene waits here.
                    while (flareEffect2 != null)
                    {
                        if (forceFocus)
                        {
                            Player.instance.fpcontroller.lookAtTarget.transform.position = endFlarePoint.transform.position;
                        }
                        else
                        {
                            if (Vector3.Dot(
                                Vector3.Normalize(flareEffect2.transform.position - Player.instance.fpcontroller.cam.transform.position),
                                Player.instance.fpcontroller.cam.transform.forward) > 0)
                            {
                                Player.instance.fpcontroller.lookAtTarget.transform.position = endFlarePoint.transform.position;
                            }
                        }

                        yield return null;
                    }

                    yield return new WaitForSeconds(1);

                    flareEffect.brightness = 0;
                    flareEffect.gameObject.SetActive(false);
                    break;
                    
                }

                // Format is "CAMERASHAKE;type;intensity;lensDistortion", and all three fields are
                // required. Only type 1 acts: it waits for the shake, then adds the integer to
                // lens distortion. For example, "CAMERASHAKE;1;0.5;10" raises distortion by 10
                // afterwards.
                case "CAMERASHAKE":
                {
                    var type = int.Parse(commandSplit[1]);
                    var intensity = float.Parse(commandSplit[2]);
                    var lensDist = int.Parse(commandSplit[3]);

                    // TYPE ONE, COMPUTER DISTURBANCE
                    if (type == 1)
                    {
                        yield return
                            FunctionUtility.CameraShake(intensity, Player.instance.cam);

                        if (lensDistortion)
                            lensDistortion.intensity.value += lensDist;
                    }

                    break;
                }

                // Same argument format and type-1 rule as CAMERASHAKE, but it runs the snap shake
                // instead.
                case "SNAPCAMERASHAKE":
                {
                    var type = int.Parse(commandSplit[1]);
                    var intensity = float.Parse(commandSplit[2]);
                    var lensDist = int.Parse(commandSplit[3]);

                    // TYPE ONE, COMPUTER DISTURBANCE
                    if (type == 1)
                    {
                        yield return
                            FunctionUtility.CameraSnapShake(intensity, Player.instance.cam);

                        if (lensDistortion)
                            lensDistortion.intensity.value += lensDist;
                    }
                    break;
                }

                // Format is "CAMERAPANTOFOCUS;duration[;x;forceFocus]". It pans toward the most
                // recently added focus point and does nothing when there are none. The optional
                // fourth field goes through bool.Parse; the third field is never read.
                case "CAMERAPANTOFOCUS":
                {
                    var duration = float.Parse(commandSplit[1]);

                    if (focusPoints.Count > 0)
                    {
                        var lastFocusPoint = focusPoints[focusPoints.Count - 1];

                        var lookAtTarget = new GameObject("EmptyCamObject");
                        lookAtTarget.transform.position = Player.instance.cam.transform.position;
                        lookAtTarget.transform.rotation = Player.instance.cam.transform.rotation;

                        var cameraPosition = lastFocusPoint.transform.position;

                        var onTarget = false;

                        // Captured once, so the in-front test below measures from where the camera
                        // started, not from where it is now.
                        var playerPosition = Player.instance.fpcontroller.cam.transform.position;

                        var time = 0f;

                        // Step length for the aim point. It starts at 0.0004 and grows by a factor
                        // of 1 + 1.4 × deltaTime each frame, about 2.3% a frame at 60 fps.
                        var clipIncrease = 0.001f * 0.4f;

                        while (!onTarget)
                        {
                            if (!isLookingAtPlayer)
                            {
                                if (commandSplit.Length == 4)
                                {
                                    var forceFocus = bool.Parse(commandSplit[3]);

                                    if (forceFocus)
                                    {
                                        Player.instance.fpcontroller.lookAtTarget.transform.position = lastFocusPoint.transform.position;
                                    }
                                    else
                                    {
                                        if (Vector3.Dot(Vector3.Normalize(lastFocusPoint.transform.position - playerPosition),Player.instance.fpcontroller.cam.transform.forward) > 0)
                                        {
                                            Player.instance.fpcontroller.lookAtTarget.transform.position = lastFocusPoint.transform.position;
                                        }
                                    }
                                }
                                else
                                {
                                    if (Vector3.Dot(Vector3.Normalize(lastFocusPoint.transform.position - playerPosition),Player.instance.fpcontroller.cam.transform.forward) > 0)
                                    {
                                        Player.instance.fpcontroller.lookAtTarget.transform.position = lastFocusPoint.transform.position;
                                    }
                                }
                            }
                            
                            // time reaches 1 after duration seconds. It sets the minimum length of
                            // the pan, not its end.
                            time += Time.deltaTime / duration;

                            var differenceVector = Vector3.Normalize(lastFocusPoint.transform.position - lookAtTarget.transform.position);

                            // Moves the aim point a tiny step toward the focus point. The lerp
                            // covers deltaTime × 3 of a clipIncrease step, so the aim point crawls
                            // at first and speeds up as clipIncrease grows.
                            lookAtTarget.transform.position = Vector3.Lerp(
                                lookAtTarget.transform.position, 
                                differenceVector
                                * clipIncrease 
                                + lookAtTarget.transform.position, Time.deltaTime * 3);

                            clipIncrease += clipIncrease * Time.deltaTime * 1.4f;

                            Player.instance.cam.transform.rotation = Quaternion.Lerp(
                                Player.instance.cam.transform.rotation,
                                Quaternion.LookRotation(lookAtTarget.transform.position - Player.instance.cam.transform.position, Vector3.up), 
                                Time.deltaTime * 2);

                            // Each frame the position closes deltaTime / 2 of the remaining gap,
                            // about 0.8% at 60 fps. From 10 units away, it takes roughly 4.6
                            // seconds to get within 1 unit.
                            Player.instance.cam.transform.position = Vector3.Lerp(
                                Player.instance.cam.transform.position,
                                cameraPosition,
                                Time.deltaTime / 2);

                            // The pan ends only when the camera is within 1 unit and at least
                            // duration seconds have passed. Arriving early resets clipIncrease, so
                            // the aim point drops back to its starting step.
                            if ((Player.instance.cam.transform.position - cameraPosition).magnitude < 1)
                            {
                                if (time >= 1)
                                {
                                    onTarget = true;
                                }

                                else
                                {
                                    clipIncrease = 0.001f * 0.4f;
                                }
                            }

                            yield return null;
                        }

                        Destroy(lookAtTarget);
                    }
                    break;
                }

                // Puts the camera at the pose of the first focus point. With a second point, it
                // turns toward that point over exactly 40 frames while lowering each post effect
                // by biggestSlide × 0.001 per frame, 0.04 × biggestSlide in total. For example, a
                // lens distortion of 50 lowers each effect by 2. It then disables the whole
                // volume.
                case "SNAPCAMERAPOSEBACK":
                {
                    if (focusPoints.Count > 0)
                    {
                        if (focusPoints[0] != null)
                        {
                            var cameraTransform = Player.instance.cam.transform;

                            cameraTransform.position = focusPoints[0].transform.position;
                            cameraTransform.rotation = focusPoints[0].transform.rotation;

                            if (focusPoints.Count > 1)
                            {
                                Player.instance.fpcontroller.lookAtTarget.transform.position = focusPoints[1].transform.position;

                                var lookAtTarget = new GameObject("EmptyCamObject");
                                lookAtTarget.transform.position = cameraTransform.position;
                                lookAtTarget.transform.rotation = cameraTransform.rotation;

                                // 419 is used only when the profile has no lens distortion
                                // setting.
                                var biggestSlide = 419;

                                if (lensDistortion)
                                    biggestSlide = (int)lensDistortion.intensity.value;

                                // For a positive biggestSlide, lensSlide is negative, so the first
                                // step moves the aim point away from the second focus point. After
                                // each step it is multiplied by deltaTime, so later steps are
                                // tiny. For example, biggestSlide 50 gives −0.75, then about
                                // −0.0125 at 60 fps.
                                var lensSlide = (0 - biggestSlide) * 0.015f;

                                for (var i = 0; i < 40; i++)
                                {
                                    var direction = Vector3.Normalize(focusPoints[1].transform.position - lookAtTarget.transform.position);
                                    lookAtTarget.transform.position += direction * lensSlide;

                                    cameraTransform.rotation = Quaternion.LookRotation(lookAtTarget.transform.position - cameraTransform.transform.position, Vector3.up);

                                    lensSlide *= Time.deltaTime;

                                    if (lensDistortion)
                                        lensDistortion.intensity.value -= biggestSlide * 0.001f;
                                    if (chromaticAberration)
                                        chromaticAberration.intensity.value -= biggestSlide * 0.001f;
                                    if (motionBlur)
                                        motionBlur.shutterAngle.value -= biggestSlide * 0.001f;
                                    if (vignette)
                                        vignette.intensity.value -= biggestSlide * 0.001f;

                                    yield return null;
                                }

                                if (postProcess)
                                {
                                    postProcess.enabled = false;
                                }

                                Destroy(lookAtTarget);
                            }
                        }
                    }

                    break;
                }

                // Only "UP" is handled; any other direction finishes at once. time reaches 1 after
                // 0.8 seconds, and each frame adds (9 + intensity) × deltaTime to
                // _camEulerRotation.x. So "LOOKDIRPAN;UP;1" adds about 8 in total.
                case "LOOKDIRPAN":
                {
                    var globalDir = commandSplit[1];
                    var intensityVar = float.Parse(commandSplit[2]);

                    if (globalDir == "UP")
                    {
                        var time = 0f;

                        while (time <= 1)
                        {
                            Player.instance.fpcontroller.camController._camEulerRotation.x += (9 + intensityVar) * Time.deltaTime;
                            time += Time.deltaTime / 0.8f;

                            yield return null;
                        }
                    }
                    break;
                }

                // Takes "min,max"; for example, "RANDOMDELAY;1,3" waits a random time from 1 to 3
                // seconds, since float Random.Range includes both ends.
                case "RANDOMDELAY":
                {
                    var floatSplit = commandSplit[1].Split(',');
                    var floatOne = float.Parse(floatSplit[0]);
                    var floatTwo = float.Parse(floatSplit[1]);

                    var postDelay = Random.Range(floatOne, floatTwo);

                    yield return new WaitForSeconds(postDelay);
                    break;
                }

                // The field is an integer quest id that IdToQuestData resolves. It requires
                // PlayerQuestSystem.instance to exist.
                case "STARTQUESTACT":
                {
                    PlayerQuestSystem.instance.StartQuest(PlayerQuestSystem.instance.IdToQuestData(int.Parse(commandSplit[1])));
                    break;
                }
            }

            cutsceneProgress++;
        }
    }
}
