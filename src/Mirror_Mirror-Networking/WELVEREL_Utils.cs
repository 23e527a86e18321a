using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TMPro;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;


public static class WELVEREL_Utils
{

    /// <summary>
    /// Matches an optional minus sign, at least one digit, then any run of digits and dots, so
    /// "x-12.5y" yields "-12.5" but "v1.2.3" yields "1.2.3" as a single match; ExtractFirstNumber
    /// and IndexOfFirstNumber share this one instance, and matching on a shared Regex instance is
    /// thread-safe.
    /// </summary>
    public static Regex _firstNumberRegex = new Regex(@"(-?\d+[\d\.]*)");
    /// <summary>
    /// Id of the thread that first touched this class, recorded by the static constructor;
    /// CallOnMainThread compares against it, so the first access to any member here must happen on
    /// the main thread or every later comparison is made against the wrong thread.
    /// </summary>
    public static int mainThreadId;
    /// <summary>
    /// Queue of actions posted from other threads; the list itself is the lock object in
    /// CallOnMainThread and DoMainThreadCalls, so any other code that touches it must lock on it
    /// too.
    /// </summary>
    public static List<Action> mainThreadCalls = new List<Action>();


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float RealtimeElapsed(float startTime, float duration)
    {
        // Returns progress from 0 to 1 for a timer started at startTime on the realtime clock,
        // which keeps running whatever Time.timeScale is; start 2, duration 4 and a current time
        // of 3 give 0.25, and any time past 6 clamps to 1.
        return Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float TimeElapsed(float startTime, float duration)
    {
        // Same progress formula on Time.time, which is scaled by Time.timeScale, so a time scale
        // of zero freezes the result where it is.
        return Mathf.Clamp01((Time.time - startTime) / duration);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float FixedTimeElapsed(float startTime, float duration)
    {
        // Uses Time.fixedTime, the clock advanced by physics steps, so it lines up with timers
        // whose start was read inside FixedUpdate.
        return Mathf.Clamp01((Time.fixedTime - startTime) / duration);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float UnscaledTimeElapsed(float startTime, float duration)
    {
        // Uses Time.unscaledTime, so progress keeps advancing while the game's time scale is zero,
        // as menus and pause screens need.
        return Mathf.Clamp01((Time.unscaledTime - startTime) / duration);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ChangeTowardBy(ref float curVal, float target, float maxChange)
    {
        // Moves curVal at most maxChange toward target per call and returns true only on the call
        // that lands exactly on target; cur 0, target 1 and step 0.3 yield 0.3, 0.6 and 0.9 with
        // false each time, then the remaining gap 0.1 is within the step, so curVal snaps to 1 and
        // the call returns true.
        if (Mathf.Abs(curVal - target) > maxChange)
        {
            curVal += maxChange * Mathf.Sign(target - curVal);
        }
        else
        {
            curVal = target;
            return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AllowingCheats() {

        // Both checks are needed: the singleton may not exist yet, and when it does, cheats count
        // as allowed only while its cheats member is set.
        return GameManager.instance != null && GameManager.instance.cheats != null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerator PlayOneShotDelayedCoroutine(AudioSource audioSource, AudioClip clip, float delayTime)
    {
        // Runs only when started as a coroutine on a MonoBehaviour; WaitForSeconds counts scaled
        // time, so a zero time scale holds the sound back until time runs again.
        yield return new WaitForSeconds(delayTime);
        audioSource.PlayOneShot(clip);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FixBugWithBase64Strings(string base64String)
    {
        // Maps the URL-safe Base64 alphabet back to the standard one, '-' to '+' and '_' to '/',
        // so Convert.FromBase64String can read the result; missing '=' padding is not added here.
        return base64String.Replace('-', '+').Replace('_', '/');
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetHexColor(this Color c)
    {
        // Builds an eight-digit lowercase RRGGBBAA string with no leading '#'; opaque white gives
        // "ffffffff", which HexToColor reads back.
        return $"{FloatToHex(c.r)}{FloatToHex(c.g)}{FloatToHex(c.b)}{FloatToHex(c.a)}";
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FloatToHex(float fVal)
    {
        // Truncates rather than rounds: 0.5 becomes 127, written "7f", so a round trip through
        // HexToColor gives 127/255, about 0.498; values below 0 or above 1 clamp to "00" or "ff".
        return Mathf.Clamp((int)(fVal * 255), 0, 255).ToString("x2");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Color HexToColor(string hexVal)
    {
        // Expects at least eight hex digits in RRGGBBAA order starting at index 0; a leading '#'
        // or a six-digit string makes Substring or Convert.ToByte throw.
        byte rByte = Convert.ToByte(hexVal.Substring(0, 2), 16);
        byte gByte = Convert.ToByte(hexVal.Substring(2, 2), 16);
        byte bByte = Convert.ToByte(hexVal.Substring(4, 2), 16);
        byte aByte = Convert.ToByte(hexVal.Substring(6, 2), 16);

        return new Color(rByte / 255.0f, gByte / 255.0f, bByte / 255.0f, aByte / 255.0f);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToggleActive(this GameObject me, bool isOn)
    {
        // Skips SetActive when the object already has the requested local state; activeSelf
        // ignores parents, so an object under an inactive parent still counts as active here.
        if (me.activeSelf != isOn)
        {
            me.SetActive(isOn);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetTextIfChanged(this TextMeshProUGUI me, string newText)
    {
        // The text is reassigned only when the new string differs from the current one, so setting
        // the same label every frame costs a string comparison instead of a text update.
        if ((me.text == null && newText != null) || (me.text != null && newText == null) || !me.text.Equals(newText))
        {
            me.SetText(newText);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetLocFormatString(this TextMeshProUGUI me, string baseFmtString, params object[] formatValues)
    {
        // Formats first and compares the finished string, so an unchanged result does not reassign
        // the text; baseFmtString must not reference more {n} placeholders than formatValues
        // supplies, or String.Format throws FormatException.
        string newText = String.Format(baseFmtString, formatValues);

        if ((me.text == null && newText != null) || (me.text != null && newText == null) || !me.text.Equals(newText))
        {
            me.text = newText;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetLocFormatStringFromHash(this TextMeshProUGUI me, string fmtStringHash, params object[] formatValues)
    {
        string newText;
        string baseFmtString;
        // A null lookup result produces a fixed placeholder text instead of throwing, which leaves
        // a missing entry visible on screen.
        if ((baseFmtString = I2.Loc.Loc.Get(fmtStringHash)) != null)
        {
            // Stored strings may contain the two characters backslash and n; they are turned into
            // real line breaks before formatting.
            newText = String.Format(baseFmtString.Replace("\\n", "\n"), formatValues);
        }
        else
        {
            newText = "null loc text";
        }

        if ((me.text == null && newText != null) || (me.text != null && newText == null) || !me.text.Equals(newText))
        {
            me.text = newText;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FormatRichTextUsername(string rawName)
    {
        // Trims, then cuts the name to at most 18 characters before any tag check, so a tag split
        // by the cut is counted as unbalanced and the whole name is rejected.
        string trimmedName = rawName.Trim();
        string name = trimmedName.Substring(0, Mathf.Clamp(trimmedName.Length, 0, 18));

        // unclosed tags flagged
        if (name.Split(new string[] { "<b>" }, System.StringSplitOptions.None).Length != name.Split(new string[] { "</b>" }, System.StringSplitOptions.None).Length)
            return string.Empty;

        // Split returns one more piece than there are separators, so comparing piece counts
        // compares how many opening and closing tags appear; "<b>Bob" gives 2 pieces against 1 and
        // the method returns an empty string.
        if (name.Split(new string[] { "<i>" }, System.StringSplitOptions.None).Length != name.Split(new string[] { "</i>" }, System.StringSplitOptions.None).Length)
            return string.Empty;

        if (name.Split(new string[] { "<u>" }, System.StringSplitOptions.None).Length != name.Split(new string[] { "</u>" }, System.StringSplitOptions.None).Length)
            return string.Empty;

        // "<color" has no closing bracket so it matches tags carrying a value such as
        // "<color=red>", while the closer has to be the full "</color>".
        if (name.Split(new string[] { "<color" }, System.StringSplitOptions.None).Length != name.Split(new string[] { "</color>" }, System.StringSplitOptions.None).Length)
            return string.Empty;

        // Returns the trimmed and truncated name, not the raw input, once all four tag pairs
        // balance.
        return name;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToggleAlpha(this CanvasGroup me, bool isOn)
    {
        // Maps the flag to full or zero opacity through TryChangeAlpha, so the alpha is written
        // only when it changes.
        TryChangeAlpha(me, isOn ? 1 : 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TryChangeAlpha(this CanvasGroup me, in float newAlpha)
    {
        // Skips only an exactly equal alpha; a value that differs by any amount is still written.
        if (me.alpha != newAlpha)
        {
            me.alpha = newAlpha;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToggleRaycasts(this CanvasGroup me, bool isOn)
    {
        // Writes blocksRaycasts only on change; while false, the group and its children stop
        // catching pointer raycasts.
        if (me.blocksRaycasts != isOn)
        {
            me.blocksRaycasts = isOn;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToggleInteractable(this CanvasGroup me, bool isOn)
    {
        // Writes interactable only on change; while false, every Selectable under the group
        // ignores input.
        if (me.interactable != isOn)
        {
            me.interactable = isOn;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ToggleEverything(this CanvasGroup me, bool isOn)
    {
        // Sets raycast blocking, interactability and opacity together, so true fully shows and
        // enables the group while false hides it and lets clicks pass through.
        me.ToggleRaycasts(isOn);
        me.ToggleInteractable(isOn);
        me.ToggleAlpha(isOn);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FullUniquePath(this Transform me)
    {
        // Only the root contributes its name; each level below contributes its sibling index, so
        // "Root/2/0" means child 0 of the third child of Root. The path stays distinct when names
        // repeat but changes when siblings are reordered.
        string pathToReturn = me.name;
        if (me.parent == null)
        {
            return pathToReturn;
        }

        return me.parent.FullUniquePath() + "/" + me.GetSiblingIndex();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FullUniquePath(this GameObject me)
    {
        return me.transform.FullUniquePath();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FullPath(this Transform me)
    {
        // Builds the name path from the root down through recursion, for example
        // "Root/Panel/Button"; siblings that share a name produce the same path.
        string pathToReturn = me.name;
        if (me.parent == null)
        {
            return pathToReturn;
        }

        return $"{me.parent.FullPath()}/{pathToReturn}";
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string FullPath(this GameObject me)
    {
        return me.transform.FullPath();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAncestorOf(this Transform xfm, Transform testChild)
    {
        // Starts at testChild itself, so a transform counts as its own ancestor, then climbs
        // parent by parent until the scene root.
        Transform curParent = testChild;
        while(curParent != null)
        {
            if (curParent == xfm)
            {
                return true;
            }

            curParent = curParent.parent;
        }


        return false;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateMinMax(this int me, ref int min, ref int max)
    {
        // Widens the min and max pair so it includes this value; start them at int.MaxValue and
        // int.MinValue before the first call so any value replaces them.
        max = Mathf.Max(me, max);
        min = Mathf.Min(me, min);
    }

    /// <summary>
    /// P0, T0, and T1 should all be in local space 
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 BezierTangent(in Vector3 P0, in Vector3 T0, in Vector3 T1, in Vector3 P1, float f)
    {
        // Derivative of the cubic curve in Bezier with respect to f, with T0 and T1 as the two
        // control points; at f = 0 it reduces to 3(T0 - P0) and at f = 1 to 3(P1 - T1), and the
        // result is not normalized.
        float u = 1f - f;
        return
            -3f * Mathf.Pow(u, 2) * P0 +
            (3f * Mathf.Pow(u, 2) - 6 * u * f) * T0 +
            (6f * u * f - 3 * Mathf.Pow(f, 2)) * T1 +
            3f * Mathf.Pow(f, 2) * P1;

    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Bezier(in Vector3 P0, in Vector3 T0, in Vector3 T1, in Vector3 P1, float f)
    {
        float u = 1 - f;
        // Bernstein form of a cubic Bezier: f = 0 returns P0, f = 1 returns P1, and T0 and T1 pull
        // the curve without being passed through; f outside 0 to 1 extrapolates past the end
        // points.
        return Mathf.Pow(u, 3f) * P0 +
            3f * Mathf.Pow(u, 2) * f * T0 +
            3f * u * Mathf.Pow(f, 2) * T1 +
            Mathf.Pow(f, 3) * P1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetBezierLength(in Vector3 ptA, in Vector3 ctrlA, in Vector3 ctrlB, in Vector3 ptB)
    {
        // Starts the recursive estimate on the whole parameter range with ptA as the first sample
        // point; the end point output is not needed at this level.
        return GetBezierLengthHelper(ptA, ctrlA, ctrlB, ptB, 0.0f, 1.0f, ptA, out Vector3 ptB2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetBezierLengthHelper(in Vector3 ptA, in Vector3 ctrlA, in Vector3 ctrlB, in Vector3 ptB, float start, float end, in Vector3 startPos, out Vector3 endPos)
    {
        // Each call measures the two chords start-to-mid and mid-to-end of its parameter span,
        // reusing startPos from the previous span so each curve point is evaluated only once per
        // split.
        float mid = (start + end) / 2f, retLen;
        Vector3 midPt = Bezier(ptA, ctrlA, ctrlB, ptB, mid),
            endPt = Bezier(ptA, ctrlA, ctrlB, ptB, end),
            v1 = (startPos - midPt), v2 = (endPt - midPt),
            startPt = startPos;

        endPos = endPt;
        retLen = v1.magnitude + v2.magnitude;

        // Stops splitting when the span is shorter than 0.01 or when the two chords point in
        // opposite directions within 0.999, meaning start, mid and end lie on one straight line; a
        // straight curve from (0,0,0) to (3,0,0) therefore returns 3 at once.
        if (retLen < 0.01f || Vector3.Dot(v1.normalized, v2.normalized) < -0.999f) return retLen;

        // Otherwise sums both halves: the left half's end point becomes the right half's start,
        // and endPos is rewritten with the right half's end for the caller one level up.
        retLen = GetBezierLengthHelper(ptA, ctrlA, ctrlB, ptB, start, mid, startPt, out Vector3 midPos) +
                GetBezierLengthHelper(ptA, ctrlA, ctrlB, ptB, mid, end, midPos, out endPos);

        return retLen;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float SqrDistance(this Vector3 vector3, in Vector3 otherPosition)
    {
        return
            Mathf.Sqrt((vector3.x - otherPosition.x) * (vector3.x - otherPosition.x) +
            (vector3.y - otherPosition.y) *
            (vector3.y - otherPosition.y) * 1.1f +
            (vector3.z - otherPosition.z) * (vector3.z - otherPosition.z));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float SqrDistanceNoY(this Vector3 vector3, in Vector3 otherPosition)
    {
        // Squared horizontal distance that ignores y; compare it with a squared radius to avoid a
        // square root.
        return
            (vector3.x - otherPosition.x) * (vector3.x - otherPosition.x) +
            (vector3.z - otherPosition.z) * (vector3.z - otherPosition.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float SqrMagnitude(this Vector3 vector3)
    {
        // Gives the same value as Unity's sqrMagnitude, written out component by component.
        return
            (vector3.x * vector3.x) +
            (vector3.y * vector3.y) +
            (vector3.z * vector3.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Distance(this Vector3Int vector3Int, Vector3Int otherPosition)
    {
        return ((Vector3)vector3Int).Distance((Vector3)otherPosition);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Distance(this Vector3 vector3, Vector3 otherPosition)
    {
        // Plain Euclidean distance between the two points, computed component by component.
        return Mathf.Sqrt((vector3.x - otherPosition.x) * (vector3.x - otherPosition.x) +
            (vector3.y - otherPosition.y) *
            (vector3.y - otherPosition.y) +
            (vector3.z - otherPosition.z) * (vector3.z - otherPosition.z));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GridDistance(this in Vector3Int me, in Vector3Int other)
    {
        // Manhattan distance on the grid: (0,0,0) to (1,-2,3) gives 1 + 2 + 3 = 6.
        int xDiff = Mathf.Abs(me.x - other.x);
        int yDiff = Mathf.Abs(me.y - other.y);
        int zDiff = Mathf.Abs(me.z - other.z);

        return xDiff + yDiff + zDiff;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TakeMin(this ref Vector3Int me, Vector3Int other)
    {
        // Componentwise minimum; calling TakeMin and TakeMax for each point of a set builds that
        // set's integer bounding box.
        me = new Vector3Int(Mathf.Min(me.x, other.x), Mathf.Min(me.y, other.y), Mathf.Min(me.z, other.z));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void TakeMax(this ref Vector3Int me, Vector3Int other)
    {
        me = new Vector3Int(Mathf.Max(me.x, other.x), Mathf.Max(me.y, other.y), Mathf.Max(me.z, other.z));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Dot(this Vector3Int me, Vector3Int pt2)
    {
        return (me.x * pt2.x + me.y * pt2.y + me.z * pt2.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Dot(this Vector3Int me, Vector3 pt2)
    {
        return (Vector3.Dot(me, pt2));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Dot(this Vector3 me, Vector3Int pt2)
    {
        return (Vector3.Dot(me, pt2));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Dot(this Vector3 me, Vector3 pt2)
    {
        return (Vector3.Dot(me, pt2));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Cross(this Vector3 me, Vector3 pt2)
    {
        return (Vector3.Cross(me, pt2));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 LerpUnclamped(this in Vector3 me, in Vector3 pt2, float amount)
    {
        // Interpolates each axis without clamping, so an amount of 2 lands as far past pt2 as pt2
        // lies from me, and a negative amount lands behind me.
        return new Vector3(Mathf.LerpUnclamped(me.x, pt2.x, amount), Mathf.LerpUnclamped(me.y, pt2.y, amount), Mathf.LerpUnclamped(me.z, pt2.z, amount));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 LerpClamped(this in Vector3 me, in Vector3 pt2, float amount)
    {
        // Mathf.Lerp clamps amount to the range 0 to 1 on each axis, so the result never leaves
        // the segment between the two points.
        return new Vector3(Mathf.Lerp(me.x, pt2.x, amount), Mathf.Lerp(me.y, pt2.y, amount), Mathf.Lerp(me.z, pt2.z, amount));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Add(this in Vector3 me, in Vector3 pt2)
    {
        return new Vector3(me.x + pt2.x, me.y + pt2.y, me.z + pt2.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Subtract(this in Vector3 me, in Vector3 pt2)
    {
        return new Vector3(me.x - pt2.x, me.y - pt2.y, me.z - pt2.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Scale(this in Vector3 me, in Vector3 pt2)
    {
        return new Vector3(me.x * pt2.x, me.y * pt2.y, me.z * pt2.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Multiply(this in Vector3 me, float scalar)
    {
        return new Vector3(me.x * scalar, me.y * scalar, me.z * scalar);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Divide(this in Vector3 me, float scalar)
    {
        // Divides each component by scalar; a zero scalar yields infinities or NaN according to
        // float rules.
        return new Vector3(me.x / scalar, me.y / scalar, me.z / scalar);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 Multiply(this in Vector3 me, in Vector3 other)
    {
        return new Vector3(me.x * other.x, me.y * other.y, me.z * other.z);
    }

    /// <summary>
    /// Flattens onto the XZ plane; the result is not renormalized, so a unit vector tilted upward
    /// comes out shorter than 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 NoY(this Vector3 me) { return new Vector3(me.x, 0, me.z); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 TakeAbs(this in Vector3 me) { return new Vector3(Mathf.Abs(me.x), Mathf.Abs(me.y), Mathf.Abs(me.z)); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 DirectionTo(this in Vector3 me, in Vector3 other)
    {
        Vector3 result = other - me;
        // Unit vector from me toward other; when both points coincide, Unity's normalized returns
        // the zero vector.
        return result.normalized;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Direction_6Way Opposite(this Direction_6Way me)
    {
        // Maps each axis direction to its reverse; None and any unlisted value fall through to
        // None.
        switch (me)
        {
            case Direction_6Way.Forward: return Direction_6Way.Back;
            case Direction_6Way.Back: return Direction_6Way.Forward;
            case Direction_6Way.Right: return Direction_6Way.Left;
            case Direction_6Way.Left: return Direction_6Way.Right;
            case Direction_6Way.Up: return Direction_6Way.Down;
            case Direction_6Way.Down: return Direction_6Way.Up;
        }
        return Direction_6Way.None;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Direction_6Way GetDirection_6Way(this in Vector3 me)
    {
        // The zero vector has no direction and is reported as Down.
        if (me.sqrMagnitude == 0) { return Direction_6Way.Down; }

        Vector3 normMe = me.normalized;
        Vector3 absNormMe = normMe.TakeAbs();
        // The largest absolute component decides the axis, with ties favouring x over y and y over
        // z, so (1,1,0) gives Right and (0,-2,1) gives Down; normalizing first does not change
        // which component is largest.
        if (absNormMe.x >= absNormMe.y && absNormMe.x >= absNormMe.z)
        {
            return (normMe.x >= 0 ? Direction_6Way.Right : Direction_6Way.Left);
        }
        else if (absNormMe.y >= absNormMe.x && absNormMe.y >= absNormMe.z)
        {
            return (normMe.y >= 0 ? Direction_6Way.Up : Direction_6Way.Down);
        }
        else
        {
            return (normMe.z >= 0 ? Direction_6Way.Forward : Direction_6Way.Back);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetTranslationMatrix(in Vector3 position)
    {
        // Starts from identity so only the translation column differs: no rotation and a scale of
        // 1.
        Matrix4x4 matrix = Matrix4x4.identity;
        matrix.SetTranslationMatrix(position);
        return matrix;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetTranslationMatrix(this ref Matrix4x4 m, in Vector3 position)
    {
        // Writes only the translation column, leaving any rotation and scale already stored in m
        // untouched.
        m.m03 = position.x;
        m.m13 = position.y;
        m.m23 = position.z;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetRotationMatrix(in Vector3 anglesDeg)
    {
        return Matrix4x4.Rotate(Quaternion.Euler(anglesDeg));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetRotationMatrixPreserveScale(this ref Matrix4x4 m, in Quaternion rotation)
    {
        // Column lengths are never negative, so a mirrored axis is read back as a positive scale
        // before being reapplied with the new rotation.
        Vector3 oldScale = m.GetScaleFromMatrix();
        m.SetRotationAndScaleMatrix(rotation, oldScale.x, oldScale.y, oldScale.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetRotationAndScaleMatrix(this ref Matrix4x4 m, in Quaternion rotation, in float scaleX, in float scaleY, in float scaleZ)
    {
        // Standard unit-quaternion to matrix conversion; the diagonal form sqx - sqy - sqz + sqw
        // equals 1 - 2(y² + z²) only when the four squares sum to 1, so rotation must be
        // normalized.
        float sqw = rotation.w * rotation.w;
        float sqx = rotation.x * rotation.x;
        float sqy = rotation.y * rotation.y;
        float sqz = rotation.z * rotation.z;

        m.m00 = (sqx - sqy - sqz + sqw);
        m.m11 = (-sqx + sqy - sqz + sqw);
        m.m22 = (-sqx - sqy + sqz + sqw);

        float tmp1 = rotation.x * rotation.y;
        float tmp2 = rotation.z * rotation.w;
        m.m10 = 2.0f * (tmp1 + tmp2);
        m.m01 = 2.0f * (tmp1 - tmp2);

        tmp1 = rotation.x * rotation.z;
        tmp2 = rotation.y * rotation.w;
        m.m20 = 2.0f * (tmp1 - tmp2);
        m.m02 = 2.0f * (tmp1 + tmp2);

        tmp1 = rotation.y * rotation.z;
        tmp2 = rotation.x * rotation.w;
        m.m21 = 2.0f * (tmp1 + tmp2);
        m.m12 = 2.0f * (tmp1 - tmp2);

        // scale
        m.m00 *= scaleX;
        // Together with m00 just above, each column j is multiplied by the scale of axis j, giving
        // rotation times scale in the same order as Unity's TRS; translation and the bottom row of
        // m keep their old values.
        m.m10 *= scaleX;
        m.m20 *= scaleX;

        m.m01 *= scaleY;
        m.m11 *= scaleY;
        m.m21 *= scaleY;

        m.m02 *= scaleZ;
        m.m12 *= scaleZ;
        m.m22 *= scaleZ;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetRotationMatrix(in Quaternion rotation)
    {
        return Matrix4x4.Rotate(rotation);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Quaternion GetRotationFromMatrix(this in Matrix4x4 m)
    {
        float w, x, y, z;

        // Picks the branch for the largest of the trace, m00, m11 and m22, which keeps the divisor
        // S well away from zero; the identity matrix takes the first branch with S = 4 and gives w
        // = 1 and x = y = z = 0.
        float tr = m.m00 + m.m11 + m.m22;
        if (tr > 0)
        {
            float S = Mathf.Sqrt(tr + 1.0f) * 2; // S=4*qw
            w = 0.25f * S;
            x = (m.m21 - m.m12) / S;
            y = (m.m02 - m.m20) / S;
            z = (m.m10 - m.m01) / S;
        }
        else if ((m.m00 > m.m11) && (m.m00 > m.m22))
        {
            float S = Mathf.Sqrt(1.0f + m.m00 - m.m11 - m.m22) * 2; // S=4*qx
            w = (m.m21 - m.m12) / S;
            x = 0.25f * S;
            y = (m.m01 + m.m10) / S;
            z = (m.m02 + m.m20) / S;
        }
        else if (m.m11 > m.m22)
        {
            float S = Mathf.Sqrt(1.0f + m.m11 - m.m00 - m.m22) * 2; // S=4*qy
            w = (m.m02 - m.m20) / S;
            x = (m.m01 + m.m10) / S;
            y = 0.25f * S;
            z = (m.m12 + m.m21) / S;
        }
        else
        {
            float S = Mathf.Sqrt(1.0f + m.m22 - m.m00 - m.m11) * 2; // S=4*qz
            w = (m.m10 - m.m01) / S;
            x = (m.m02 + m.m20) / S;
            y = (m.m12 + m.m21) / S;
            z = 0.25f * S;
        }

        return new Quaternion(x, y, z, w);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Quaternion GetRotationFromMatrix(this in Matrix4x4 m, in Vector3 scale)
    {
        // Divides each column by its axis scale first so the rotation part has unit-length
        // columns; a zero scale component makes the results infinite.
        float invScaleX = 1f / scale.x,
            invScaleY = 1f / scale.y,
            invScaleZ = 1f / scale.z;
        float m00 = m.m00 * invScaleX,
            m11 = m.m11 * invScaleY,
            m22 = m.m22 * invScaleZ,
            m10 = m.m10 * invScaleX,
            m01 = m.m01 * invScaleY,
            m20 = m.m20 * invScaleX,
            m02 = m.m02 * invScaleZ,
            m21 = m.m21 * invScaleY,
            m12 = m.m12 * invScaleZ;

        float w, x, y, z;

        // Once scale is removed, the same four branches as the overload above choose the stable
        // formula.
        float tr = m00 + m11 + m22;
        if (tr > 0)
        {
            float S = Mathf.Sqrt(tr + 1.0f) * 2; // S=4*qw
            w = 0.25f * S;
            x = (m21 - m12) / S;
            y = (m02 - m20) / S;
            z = (m10 - m01) / S;
        }
        else if ((m00 > m11) && (m00 > m22))
        {
            float S = Mathf.Sqrt(1.0f + m00 - m11 - m22) * 2; // S=4*qx
            w = (m21 - m12) / S;
            x = 0.25f * S;
            y = (m01 + m10) / S;
            z = (m02 + m20) / S;
        }
        else if (m11 > m22)
        {
            float S = Mathf.Sqrt(1.0f + m11 - m00 - m22) * 2; // S=4*qy
            w = (m02 - m20) / S;
            x = (m01 + m10) / S;
            y = 0.25f * S;
            z = (m12 + m21) / S;
        }
        else
        {
            float S = Mathf.Sqrt(1.0f + m22 - m00 - m11) * 2; // S=4*qz
            w = (m10 - m01) / S;
            x = (m02 + m20) / S;
            y = (m12 + m21) / S;
            z = 0.25f * S;
        }

        return new Quaternion(x, y, z, w);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetScaleMatrix(in Vector3 scale)
    {
        return Matrix4x4.Scale(scale);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetScaleFromMatrix(this in Matrix4x4 m)
    {
        // Scale is the length of each basis column: Matrix4x4.Scale(new Vector3(2, 3, 4)) gives
        // (2, 3, 4) back, while a negative scale comes back positive and any shear stays mixed
        // into the lengths.
        return new Vector3(new Vector3(m.m00, m.m10, m.m20).magnitude, new Vector3(m.m01, m.m11, m.m21).magnitude, new Vector3(m.m02, m.m12, m.m22).magnitude);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetScaleMatrix(this ref Matrix4x4 m, in Vector3 scale)
    {
        // Writes only the diagonal, so it yields a pure scale only on a matrix with no rotation;
        // on a rotated matrix it overwrites rotation terms.
        m.m00 = scale.x;
        m.m11 = scale.y;
        m.m22 = scale.z;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetScaleMatrix(this ref Matrix4x4 m, in float scaleX, in float scaleY, in float scaleZ)
    {
        m.m00 = scaleX;
        m.m11 = scaleY;
        m.m22 = scaleZ;
    }

    /// <summary>
    /// Performs the matrix multiplication, avoiding reading from the third row of the matrices as it should be [0, 0, 0, 1]
    /// For transform use only!
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 Multiply(this in Matrix4x4 a, in Matrix4x4 b)
    {
        // The Vector4 arguments are columns: each of the first three is a's 3x3 part applied to
        // the matching column of b, and the last is a's 3x3 applied to b's translation plus a's
        // translation, so the product applies b first and then a.
        return new Matrix4x4(
            new Vector4(a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20, a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20, a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20, 0),
            new Vector4(a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21, a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21, a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21, 0),
            new Vector4(a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22, a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22, a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22, 0),
            new Vector4(a.m00 * (b.m03) + a.m01 * (b.m13) + a.m02 * (b.m23) + a.m03, a.m10 * (b.m03) + a.m11 * (b.m13) + a.m12 * (b.m23) + a.m13, a.m20 * (b.m03) + a.m21 * (b.m13) + a.m22 * (b.m23) + a.m23, 1));
    }

    /// <summary>
    /// Performs the matrix multiplication, avoiding reading from the third row of the matrices as it should be [0, 0, 0, 1]
    /// For transform use only!
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Multiply(this in Matrix4x4 a, in Matrix4x4 b, out Matrix4x4 res)
    {
        // Same affine product as the overload above, written to an out parameter for callers that
        // keep the result in an existing variable.
        res = new Matrix4x4(
            new Vector4(a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20, a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20, a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20, 0),
            new Vector4(a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21, a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21, a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21, 0),
            new Vector4(a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22, a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22, a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22, 0),
            new Vector4(a.m00 * (b.m03) + a.m01 * (b.m13) + a.m02 * (b.m23) + a.m03, a.m10 * (b.m03) + a.m11 * (b.m13) + a.m12 * (b.m23) + a.m13, a.m20 * (b.m03) + a.m21 * (b.m13) + a.m22 * (b.m23) + a.m23, 1));
    }

    /// <summary>
    /// WARNING - will change parent of transform
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetFromLocalMatrix(this Transform xfm, in Matrix4x4 mat)
    {
        // SetParent(null) keeps world position, rotation and scale, and afterwards local values
        // equal world values, so the matrix ends up applied in world space.
        if (xfm.parent != null) { xfm.SetParent(null); }

        // Scale is written first because the rotation extraction on the next line divides each
        // column by the scale read back from localScale.
        xfm.localScale = mat.GetScaleFromMatrix();
        xfm.localRotation = mat.GetRotationFromMatrix(xfm.localScale);
        xfm.localPosition = new Vector3(mat.m03, mat.m13, mat.m23);
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetFromWorldMatrix(this Transform transform, in Matrix4x4 matrix)
    {
        // Writes localScale directly, so under a scaled parent the world scale becomes the
        // parent's scale times this value, while rotation and position are set in world space.
        transform.localScale = matrix.GetScaleFromMatrix();
        transform.rotation = matrix.GetRotationFromMatrix(transform.localScale);
        transform.position = new Vector3(matrix.m03, matrix.m13, matrix.m23);
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool EqualsFast(this Matrix4x4 m1, in Matrix4x4 m2)
    {
        // Compares the top three rows with a tolerance of 0.0001 per element; the bottom row is
        // not compared.
        return (
            (m1.m00 - m2.m00).Abs() <= 0.0001f &&
            (m1.m01 - m2.m01).Abs() <= 0.0001f &&
            (m1.m02 - m2.m02).Abs() <= 0.0001f &&
            (m1.m03 - m2.m03).Abs() <= 0.0001f &&
            (m1.m10 - m2.m10).Abs() <= 0.0001f &&
            (m1.m11 - m2.m11).Abs() <= 0.0001f &&
            (m1.m12 - m2.m12).Abs() <= 0.0001f &&
            (m1.m13 - m2.m13).Abs() <= 0.0001f &&
            (m1.m20 - m2.m20).Abs() <= 0.0001f &&
            (m1.m21 - m2.m21).Abs() <= 0.0001f &&
            (m1.m22 - m2.m22).Abs() <= 0.0001f &&
            (m1.m23 - m2.m23).Abs() <= 0.0001f
            );
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetPositionFast(this Matrix4x4 matrix)
    {
        // Column 3 of the top three rows holds the translation of an affine matrix.
        return new Vector3(matrix[0, 3], matrix[1, 3], matrix[2, 3]);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void GetPositionFast(this Matrix4x4 matrix, out Vector3 pos)
    {
        pos = new Vector3(matrix.m03, matrix.m13, matrix.m23);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetTRSMatrixOptimized(in Vector3 position, in Vector3 rotationAngles, in Vector3 scale)
    {
        // Angles are in degrees and converted to radians once; each column below is multiplied by
        // the matching scale component, as in SetRotationAndScaleMatrix.
        float cx = Mathf.Cos(rotationAngles.x * Mathf.Deg2Rad), sx = Mathf.Sin(rotationAngles.x * Mathf.Deg2Rad);
        float cy = Mathf.Cos(rotationAngles.y * Mathf.Deg2Rad), sy = Mathf.Sin(rotationAngles.y * Mathf.Deg2Rad);
        float cz = Mathf.Cos(rotationAngles.z * Mathf.Deg2Rad), sz = Mathf.Sin(rotationAngles.z * Mathf.Deg2Rad);

        // Build the rotation matrix directly (Yaw (Y), Pitch (X), Roll (Z) ordering)
        Matrix4x4 result = new Matrix4x4();
        result.m00 = (cy * cz + sy * sx * sz) * scale.x;
        result.m01 = (cx * sz) * scale.y;
        result.m02 = (-sy * cz + cy * sx * sz) * scale.z;
        result.m03 = position.x;

        result.m10 = (-cy * sz + sy * sx * cz) * scale.x;
        result.m11 = (cx * cz) * scale.y;
        result.m12 = (sy * sz + cy * sx * cz) * scale.z;
        result.m13 = position.y;

        result.m20 = (sy * cx) * scale.x;
        result.m21 = (-sx) * scale.y;
        result.m22 = (cy * cx) * scale.z;
        result.m23 = position.z;

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetTRSMatrixOptimized(in Vector3 position, in Quaternion rotation, in Vector3 scale)
    {
        // Converts the quaternion to an angle in degrees and an axis, then builds the axis-angle
        // rotation matrix from them; the identity quaternion gives angle 0, so c = 1, s = t = 0
        // and the matrix is the identity whatever axis is reported.
        rotation.ToAngleAxis(out float angle, out Vector3 axis);
        angle *= Mathf.Deg2Rad;
        float c = Mathf.Cos(angle), s = Mathf.Sin(angle), t = 1 - c;

        // Precompute cached values
        float xt = axis.x * t, yt = axis.y * t, zt = axis.z * t;
        float xs = axis.x * s, ys = axis.y * s, zs = axis.z * s;

        // Build the rotation matrix
        Matrix4x4 result = new Matrix4x4();
        result.m00 = (axis.x * xt + c) * scale.x;
        result.m01 = (axis.x * yt - zs) * scale.y;
        result.m02 = (axis.x * zt + ys) * scale.z;
        result.m03 = position.x;

        result.m10 = (axis.y * xt + zs) * scale.x;
        result.m11 = (axis.y * yt + c) * scale.y;
        result.m12 = (axis.y * zt - xs) * scale.z;
        result.m13 = position.y;


        result.m20 = (axis.z * xt - ys) * scale.x;
        result.m21 = (axis.z * yt + xs) * scale.y;
        result.m22 = (axis.z * zt + c) * scale.z;
        result.m23 = position.z;

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Matrix4x4 GetTRSMatrixOptimized(in Vector3 position, in Quaternion rotation)
    {
        // Same axis-angle construction without scale, so each basis column keeps unit length.
        rotation.ToAngleAxis(out float angle, out Vector3 axis);
        angle *= Mathf.Deg2Rad;
        float c = Mathf.Cos(angle), s = Mathf.Sin(angle), t = 1 - c;

        // Precompute cached values
        float xt = axis.x * t, yt = axis.y * t, zt = axis.z * t;
        float xs = axis.x * s, ys = axis.y * s, zs = axis.z * s;

        // Build the rotation matrix
        Matrix4x4 result = new Matrix4x4();
        result.m00 = (axis.x * xt + c);
        result.m01 = (axis.x * yt - zs);
        result.m02 = (axis.x * zt + ys);
        result.m03 = position.x;

        result.m10 = (axis.y * xt + zs);
        result.m11 = (axis.y * yt + c);
        result.m12 = (axis.y * zt - xs);
        result.m13 = position.y;


        result.m20 = (axis.z * xt - ys);
        result.m21 = (axis.z * yt + xs);
        result.m22 = (axis.z * zt + c);
        result.m23 = position.z;

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void GetVoxel(this Vector3 vector3, out int x, out int y, out int z)
    {
        //Gets Voxels from X, Y, Z

        int xVoxel, yVoxel, zVoxel;

        // Rounds half away from zero on each axis: 2.5 gives 3, 2.4 gives 2, -2.5 gives -3 and
        // -2.4 gives -2; unlike the Vector3Int overload, y is rounded the same way and not scaled
        // to quarter units.
        if (vector3.x >= 0)
        {
            xVoxel = Mathf.FloorToInt(vector3.x + 0.5f);

        }
        else
        {
            xVoxel = Mathf.CeilToInt(vector3.x - 0.5f);

        }
        if (vector3.y >= 0)
        {
            yVoxel = Mathf.FloorToInt(vector3.y + 0.5f);

        }
        else
        {
            yVoxel = Mathf.CeilToInt(vector3.y - 0.5f);

        }

        if (vector3.z >= 0)
        {
            zVoxel = Mathf.FloorToInt(vector3.z + 0.5f);

        }
        else
        {
            zVoxel = Mathf.CeilToInt(vector3.z - 0.5f);

        }


        x = xVoxel;
        y = yVoxel;
        z = zVoxel;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 FromVoxel(this Vector3Int voxelPos)
    {
        // Grid y counts quarter units, so y is divided by 4 while x and z pass through: voxel
        // (1,6,2) becomes (1,1.5,2).
        Vector3 pos = voxelPos;
        pos.y *= 0.25f;

        return pos;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 ToVector3(this Vector3Int pos)
    {
        return (Vector3)pos;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 ToVector3(this Vector4 pos)
    {
        // Drops w and keeps x, y and z unchanged.
        return new Vector3(pos.x, pos.y, pos.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3Int GetVoxel(this Vector3 vector3)
    {
        //Gets Voxels from X, Y, Z

        int xVoxel;
        int yFloored;
        int zVoxel;

        // x and z round half away from zero, as in the out-parameter overload.
        if (vector3.x >= 0)
        {
            xVoxel = Mathf.FloorToInt(vector3.x + 0.5f);

        }
        else
        {
            xVoxel = Mathf.CeilToInt(vector3.x - 0.5f);

        }
        if (vector3.z >= 0)
        {
            zVoxel = Mathf.FloorToInt(vector3.z + 0.5f);

        }
        else
        {
            zVoxel = Mathf.CeilToInt(vector3.z - 0.5f);

        }

        // y becomes a quarter-unit row; Mathf.RoundToInt sends exact halves to the even integer,
        // so y = 0.375 gives 2 from 1.5 and y = 0.625 also gives 2 from 2.5.
        yFloored = Mathf.RoundToInt(vector3.y * 4.0f);


        return new Vector3Int(xVoxel, yFloored, zVoxel);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3Int GetNearestVoxel(this Vector3 vector3)
    {
        // Casting truncates toward zero, so x = -0.7 gives 0 and x = 1.9 gives 1, unlike
        // GetVoxel's rounding; y uses the same quarter-unit rounding as GetVoxel.
        return new Vector3Int((int)vector3.x, Mathf.RoundToInt(vector3.y * 4.0f), (int)vector3.z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3Int DirectionFromBounds(this Vector3Int me, Vector3Int minInt, Vector3Int maxInt)
    {

        // Each flag is true when the point lies on a minimum or maximum plane of that axis; how
        // many flags are set separates corner (three), edge (two) and face (one) below.
        bool xTest = me.x == minInt.x || me.x == maxInt.x;
        bool yTest = me.y == minInt.y || me.y == maxInt.y;
        bool zTest = me.z == minInt.z || me.z == maxInt.z;


        // == CASE: Degenerate Point ==
        if (minInt == maxInt)
        {
            // Bounds of a single cell give no direction at all.
            return Vector3Int.zero;
        }
        // == CASE: Bounded Point ==
        else if ((xTest && yTest && zTest))
        {
            // Encodes which maxima the point touches as bits, x adding 1, y 2 and z 4, so the
            // eight corners map to 0 through 7 and every case of the switch returns; bounds
            // (0,0,0) to (2,4,2) with the point (2,0,2) give 5 and the result (1,-1,1).
            int cornerNum = 0;
            if (me.x == maxInt.x)
            {
                ++cornerNum;
            }
            if (me.y == maxInt.y)
            {
                cornerNum += 2;
            }
            if (me.z == maxInt.z)
            {
                cornerNum += 4;
            }


            switch (cornerNum)
            {
                case 0:
                    // min x, min y, min z
                    return new Vector3Int(-1, -1, -1);
                case 1:
                    // max x, min y, min z
                    return new Vector3Int(1, -1, -1);
                case 2:
                    // min x, mid y, min z
                    return new Vector3Int(-1, 1, -1);
                case 3:
                    // max x, mid y, min z
                    return new Vector3Int(1, 1, -1);
                case 4:
                    // min x, min y, max z
                    return new Vector3Int(-1, -1, 1);
                case 5:
                    // max x, min y, max z
                    return new Vector3Int(1, -1, 1);
                case 6:
                    // min x, mid y, max z
                    return new Vector3Int(-1, 1, 1);
                case 7:
                    // max x, mid y, max z
                    return new Vector3Int(1, 1, 1);
            }
        }
        // == CASE: Bounded Line ==
        else if ((xTest && yTest) || (xTest && zTest) || (yTest && zTest))
        {
            // == CASE : Line horizontal to view ==
            if (minInt.y == maxInt.y)
            {
                // For bounds one row high, a point on an x plane at ground row 0 gets a direction
                // pointing up and out along x.
                if (xTest && minInt.y == 0)
                {
                    if (me.x == minInt.x)
                    {
                        return new Vector3Int(-1, 1, 0);
                    }
                    else
                    {
                        return new Vector3Int(1, 1, 0);
                    }
                }

                // this + 1 because sometimes it gets set up in a 1755solid style
                else if ((me.y == minInt.y || me.y == minInt.y + 1) && yTest)
                {
                    // Otherwise, on the bottom row or the one above it, the x planes are checked
                    // before the z planes, each giving a downward diagonal toward that side.
                    if (me.x == minInt.x && xTest)
                    {
                        return new Vector3Int(-1, -1, 0);
                    }
                    else if (me.x == maxInt.x)
                    {
                        return new Vector3Int(1, -1, 0);
                    }
                    else if (me.z == minInt.z && zTest)
                    {
                        return new Vector3Int(0, -1, -1);
                    }
                    else if (me.z == maxInt.z)
                    {
                        return new Vector3Int(0, -1, 1);
                    }
                }
            }

            else
            {
                // normal conditions
                if (me.x < maxInt.x && me.x > minInt.x)
                {
                    // For taller bounds, a point strictly inside the x span sits on a z edge and
                    // gets (0,-1,±1) by which z plane it touches; strictly inside the z span gives
                    // (±1,-1,0). Points matching neither fall through to the face checks.
                    return (me.z == minInt.z) ? new Vector3Int(0, -1, -1) : new Vector3Int(0, -1, 1);
                }
                else if (me.z < maxInt.z && me.z > minInt.z)
                {
                    return (me.x == minInt.x) ? new Vector3Int(-1, -1, 0) : new Vector3Int(1, -1, 0);
                }
            }
        }

        // == CASE: Bounded Face ==
        // X Min
        if (me.x == minInt.x)
        {
            // Face checks run in the order x min, x max, y min, y max, z min, z max, and the first
            // plane the point lies on wins; a point on none of them, strictly inside, returns
            // zero.
            return new Vector3Int(-1, 0, 0);
        }

        // X Max
        if (me.x == maxInt.x)
        {
            return new Vector3Int(1, 0, 0);
        }

        // Y Min
        if (me.y == minInt.y)
        {
            return new Vector3Int(0, -1, 0);
        }

        // Y Max
        if (me.y == maxInt.y)
        {
            return new Vector3Int(0, 1, 0);
        }

        // Z Min
        if (me.z == minInt.z)
        {
            return new Vector3Int(0, 0, -1);
        }

        // Z Max
        if (me.z == maxInt.z)
        {
            return new Vector3Int(0, 0, 1);
        }

        return Vector3Int.zero;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 SnapToWorldAxis(this Vector3 me)
    {
        // Keeps only the largest-magnitude component and zeroes the other two; ties go to the
        // later axis, so (1,1,0) becomes (0,1,0) and (0.5,0.5,0.5) keeps only z.
        Vector3 absMe = me.TakeAbs();
        if (absMe.x > absMe.y)
        {
            if (absMe.x > absMe.z)
            {
                me.y = 0;
                me.z = 0;
            }
            else
            {
                me.x = 0;
                me.y = 0;
            }
        }
        else
        {
            if (absMe.y > absMe.z)
            {
                me.x = 0;
                me.z = 0;
            }
            else
            {
                me.x = 0;
                me.y = 0;
            }
        }

        return me;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AddVoxelsInBounds(this HashSet<Vector3Int> me, Vector3 min, Vector3 max)
    {
        // Both corners pass through GetVoxel, so the y limits become quarter-unit rows; every
        // integer coordinate in the inclusive box is added, and nothing is added when min exceeds
        // max on any axis. Min (0,0,0) and max (1,0.5,0) become (0,0,0) and (1,2,0) and add 2 x 3
        // x 1 = 6 coordinates, with coordinates already in the set left as they are.
        Vector3Int minInt = min.GetVoxel(),
            maxInt = max.GetVoxel();
        for (int x = minInt.x; x <= maxInt.x; ++x)
            for (int y = minInt.y; y <= maxInt.y; ++y)
                for (int z = minInt.z; z <= maxInt.z; ++z)
                {
                    me.Add(new Vector3Int(x, y, z));
                }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AddVoxelsInLine(this HashSet<Vector3Int> me, Vector3 pointA, Vector3 pointB)
    {
        Vector3Int minInt = pointA.GetVoxel(),
            maxInt = pointB.GetVoxel();
        // The test compares the 6-way direction of each voxel's position vector measured from the
        // world origin, not of the segment between the two points; when it fails nothing is added,
        // and otherwise the box fill below matches AddVoxelsInBounds.
        if (minInt.ToVector3().GetDirection_6Way() != maxInt.ToVector3().GetDirection_6Way().Opposite()) { return; }

        for (int x = minInt.x; x <= maxInt.x; ++x)
            for (int y = minInt.y; y <= maxInt.y; ++y)
                for (int z = minInt.z; z <= maxInt.z; ++z)
                {
                    me.Add(new Vector3Int(x, y, z));
                }
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void AddVoxelsInNeighborhood(this HashSet<Vector3Int> me, Vector3Int coord, int range = 1)
    {

        // The integer corners are widened to Vector3 implicitly and then pass through GetVoxel
        // inside AddVoxelsInBounds.
        me.AddVoxelsInBounds(coord - Vector3Int.one * range, coord + Vector3Int.one * range);
    }
    

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsLayer(this LayerMask mask, int layer)
    {
        // OR-ing in the layer's bit leaves the mask unchanged only when that bit is already set:
        // mask 0b101 contains layer 2, bit 0b100, but not layer 1.
        return mask == (mask | (1 << layer));
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsLayer(this LayerMask mask, GameObject gameObject)
    {
        return mask.ContainsLayer(gameObject.layer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector4 GetPlaneFromNormal(in Vector3 pointOnPlane, in Vector3 normal)
    {
        // Returns (normal, d) with d = normal · pointOnPlane, so points on the plane satisfy
        // normal · x = d, the form GetPlaneIntersect reads; TestPlaneSide computes normal · x + w
        // instead, so w must be negated before a plane from here is used there.
        Vector3 finalNormal = normal.normalized;

        float distance = Vector3.Dot(finalNormal, pointOnPlane);

        return new Vector4(finalNormal.x, finalNormal.y, finalNormal.z, distance);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 XY(this Vector3 vector)
    {
        // These swizzles copy two components in the order of the method name; ZX and ZY put z
        // first.
        return new Vector2(vector.x, vector.y);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 XZ(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 YZ(this Vector3 vector)
    {
        return new Vector2(vector.y, vector.z);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 ZX(this Vector3 vector)
    {
        return new Vector2(vector.z, vector.x);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector2 ZY(this Vector3 vector)
    {
        return new Vector2(vector.z, vector.y);
    }


    /// <summary>
    /// Get the area of a triangle drawn from Vector2 coordinates.
    /// </summary>
    /// <param name="coordA">The first vector2 coordinate.</param>
    /// <param name="coordB">The second vector2 coordinate.</param>
    /// <param name="coordC">The third vector2 coordinate.</param>
    /// <returns>The area of any triangle.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetTriangleArea(Vector2 coordA, Vector2 coordB, Vector2 coordC)
    {
        float a, b, c, s;
        // Heron's formula from the three side lengths: a 3-4-5 triangle gives s = 6 and sqrt(6 · 3
        // · 2 · 1) = 6.
        a = Vector2.Distance(coordA, coordB);
        b = Vector2.Distance(coordB, coordC);
        c = Vector2.Distance(coordA, coordC);
        s = (a + b + c) / 2;

        return Mathf.Sqrt(s * (s - a) * (s - b) * (s - c));
    }

    /// <summary>
    /// Determine if a point is inside a triangle using area calculation.
    /// </summary>
    /// <param name="point">A point to check if it is inside a triangle that share the same two dimensions.</param>
    /// <param name="coordA">The first vector2 coordinate.</param>
    /// <param name="coordB">The second vector2 coordinate.</param>
    /// <param name="coordC">The third vector2 coordinate.</param>
    /// <returns>True if the point is inside the triangle, otherwise false.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsPointInsideTriangle(Vector2 point, Vector2 coordA, Vector2 coordB, Vector2 coordC)
    {
        // Barycentric weights of point relative to A, B and C, sharing one denominator; A(0,0),
        // B(1,0), C(0,1) and point (0.25,0.25) give alpha 0.5, beta 0.25 and gamma 0.25, so the
        // point is inside.
        double alpha = ((coordB.y - coordC.y) * (point.x - coordC.x) + (coordC.x - coordB.x) * (point.y - coordC.y)) /
            ((coordB.y - coordC.y) * (coordA.x - coordC.x) + (coordC.x - coordB.x) * (coordA.y - coordC.y));
        double beta = ((coordC.y - coordA.y) * (point.x - coordC.x) + (coordA.x - coordC.x) * (point.y - coordC.y)) /
            ((coordB.y - coordC.y) * (coordA.x - coordC.x) + (coordC.x - coordB.x) * (coordA.y - coordC.y));
        double gamma = 1.0f - alpha - beta;

        // Strict comparisons mean a point exactly on an edge or vertex is reported as outside.
        return alpha > 0 && beta > 0 && gamma > 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool FaceCheckCastBox(Vector3 min, Vector3 max, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir)
    {
        // The ray direction is reduced to its dominant world axis, and that axis selects which box
        // face FaceCheckCastBoxSingle tests.
        Vector3 unitVector = ray.SnapToWorldAxis().normalized;
        // This comparison holds only when the snapped direction is straight up, since a rotation
        // about the y axis leaves up unchanged and keeps every other axis direction horizontal.
        if (Quaternion.AngleAxis(90, Vector3.up) * unitVector == Vector3.up)
        {
            if (FaceCheckCastBoxSingle(min, max, rayOrigin + 0.01f * ray.z * Vector3.forward, ray.z * Vector3.forward, unitVector.GetDirection_6Way(), out hitPos, out normalDir))
            {
                return true;
            }
            else if (FaceCheckCastBoxSingle(min, max, rayOrigin - 0.01f * ray.x * Vector3.right, ray.x * Vector3.right, unitVector.GetDirection_6Way(), out hitPos, out normalDir))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            // Any other dominant axis gets a single face test with the unmodified ray and origin.
            return FaceCheckCastBoxSingle(min, max, rayOrigin, ray, unitVector.GetDirection_6Way(), out hitPos, out normalDir);
        }
    }


    // Most basic idea is to plane test rays vs parallel plane faces of a cube
    // For each face, 1) find the 3 possible points that hit that plane 2) Test using a circle method if point is within cube BB
    // 3) if valid point, output same point and move on
    // 1st step test requires the plane normals to align with how rays could be shot in all situations
    // Most ray shooting requires checking all 3 axes to figure out where it can hit
    // However preplacement rays are always shot along normal axes, and are either rayPoint + ray or rayPoint - ray,
    // Which turns into always checking 2 axes and getting 2 points to check by moving the input minimum and maximum bounds

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool FaceCheckCastBoxSingle(Vector3 min, Vector3 max, Vector3 rayOrigin, Vector3 ray, Direction_6Way faceNormalDirection, out Vector3 hitPos, out Vector3 normalDir, bool boundX = true, bool boundY = true, bool boundZ = true)
    {
        float t;
        Vector3 boundingPoint;
        bool boundingBoxOutput = false;
        // faceNormalDirection is the axis the ray travels along and selects the one face it meets
        // first, the minimum face for positive travel and the maximum face for negative travel;
        // normalDir reports that face's outward normal, opposite to the travel.
        switch (faceNormalDirection)
        {

            case Direction_6Way.Right:
                // A ray with almost no x component never reaches an x face, and breaking here
                // avoids dividing by zero below.
                if (Mathf.Approximately(ray.x, 0))
                {
                    break;
                }

                // t is the multiple of ray that reaches the plane x = min.x, and only hits ahead
                // of the origin with t > 0 count; box (0,0,0)-(1,1,1), origin (-1,0.5,0.5) and ray
                // (1,0,0) give t = 1 and the point (0,0.5,0.5), which lies within bounds, so the
                // hit reports a left normal.
                t = (min.x - rayOrigin.x) / ray.x;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    if (PointWithinBounds(boundingPoint, min, max, boundX, boundY, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.left;
                        return true;
                    }
                }
                break;

            case Direction_6Way.Left:
                if (Mathf.Approximately(ray.x, 0))
                {
                    break;
                }
                t = (max.x - rayOrigin.x) / ray.x;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    if (PointWithinBounds(boundingPoint, min, max, boundX, boundY, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.right;
                        return true;
                    }
                }
                break;

            case Direction_6Way.Up:
                if (Mathf.Approximately(ray.y, 0))
                {
                    break;
                }
                t = (min.y - rayOrigin.y) / ray.y;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    // The y faces leave y out of the bounds check because the point lies on that
                    // plane by construction; the x and z faces keep their own axis in the check,
                    // which the 0.01 margin of PointWithinBounds tolerates.
                    if (PointWithinBounds(boundingPoint, min, max, boundX, false, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.down;
                        return true;
                    }
                }
                break;

            case Direction_6Way.Down:
                if (Mathf.Approximately(ray.y, 0))
                {
                    break;
                }
                t = (max.y - rayOrigin.y) / ray.y;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    if (PointWithinBounds(boundingPoint, min, max, boundX, false, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.up;
                        return true;
                    }
                }
                break;

            case Direction_6Way.Forward:
                if (Mathf.Approximately(ray.z, 0))
                {
                    break;
                }

                t = (min.z - rayOrigin.z) / ray.z;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    if (PointWithinBounds(boundingPoint, min, max, boundX, boundY, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.back;
                        return true;
                    }
                }
                break;

            case Direction_6Way.Back:
                if (Mathf.Approximately(ray.z, 0))
                {
                    break;
                }

                t = (max.z - rayOrigin.z) / ray.z;
                if (t > 0)
                {
                    boundingPoint = (rayOrigin + ray * t);
                    if (PointWithinBounds(boundingPoint, min, max, boundX, boundY, boundZ))
                    {
                        hitPos = boundingPoint;
                        normalDir = Vector3.forward;
                        return true;
                    }
                }
                break;
        }


        // Out parameters must be assigned on every path, so a miss reports zero vectors together
        // with false.
        hitPos = default(Vector3);
        normalDir = default(Vector3);
        return false;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool PointWithinBounds(Vector3 point, Vector3 min, Vector3 max, bool boundX = true, bool boundY = true, bool boundZ = true)
    {
        // hacks so that clipping into the corner of the model doesn't break placement
        float RAY_MIN = 0.01f, RAY_MAX = 0.01f;
        // Inclusive test widened by 0.01 on each side of every checked axis; an axis whose flag is
        // false is ignored, so with boundY false a point at any height passes on y.
        if ((!boundX || (point.x >= min.x - RAY_MIN && point.x <= max.x + RAY_MAX))
            && (!boundY || (point.y >= min.y - RAY_MIN && point.y <= max.y + RAY_MAX))
            && (!boundZ || (point.z >= min.z - RAY_MIN && point.z <= max.z + RAY_MAX)))
        {
            return true;
        }

        return false;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IntersectsFast(this Bounds me, ref Bounds other)
    {

        // Touching boxes count as intersecting because the comparisons include equality; other is
        // passed by ref only to avoid a copy and is not modified.
        return ((me.min.x <= other.max.x && me.max.x >= other.min.x) &&
            (me.min.y <= other.max.y && me.max.y >= other.min.y) &&
            (me.min.z <= other.max.z && me.max.z >= other.min.z));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetLongestDimension(this Vector3 me)
    {
        // Largest absolute component: (-3,2,1) gives 3.
        Vector3 memagX = me.TakeAbs();
        return Mathf.Max(memagX.x, Mathf.Max(memagX.y, memagX.z));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryReadVersionWithoutLeadingZero(this string me, out Version version)
    {
        // Version.TryParse needs at least major and minor parts, so "1" fails while "1.2" and
        // "1.02" succeed, the latter read with minor version 2.
        return (Version.TryParse(me, out version));
    }


    #region Grid Object



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetMin(this in GridInfo gridObj)
    {
        // Grid x and z are cell centers, so the world box begins half a unit before them, and y
        // rows are quarter units, so row 4 is height 1: gridMin (2,4,3) gives (1.5,1,2.5).
        return new Vector3
           ((float)(gridObj.gridMin.x) - 0.5f,
            (float)(gridObj.gridMin.y) / 4.0f,
            (float)(gridObj.gridMin.z) - 0.5f);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetMax(this in GridInfo gridObj)
    {
        // Mirrors GetMin on x and z, while y is just the top row's height with no extra quarter
        // unit added.
        return new Vector3
          ((float)(gridObj.gridMax.x) + 0.5f,
            (float)(gridObj.gridMax.y) / 4.0f,
            (float)(gridObj.gridMax.z) + 0.5f);
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetBottomCenter(this ref GridInfo gridObj, in Vector3 newBC)
    {
        // Works on a copy so only gridMin and gridMax are taken back into gridObj and every other
        // field of gridObj keeps its value; x and z are shifted down by half a unit before being
        // passed on, y unchanged.
        GridInfo retVal = gridObj;
        retVal.InitWithSizeAndGridMin(gridObj.size, new Vector3(newBC.x - 0.5f, newBC.y, newBC.z - 0.5f));
        gridObj.gridMin = retVal.gridMin;
        gridObj.gridMax = retVal.gridMax;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetTopCenter(this ref GridInfo gridObj, in Vector3 newTC)
    {
        GridInfo retVal = gridObj;
        // The y passed on is the top height lowered by a quarter unit for each row below the top:
        // size.y 5 and a top of 2.0 give 1.0.
        retVal.InitWithSizeAndGridMin(gridObj.size, new Vector3(newTC.x - 0.5f, newTC.y - 0.25f * (gridObj.size.y - 1), newTC.z - 0.5f));
        gridObj.gridMin = retVal.gridMin;
        gridObj.gridMax = retVal.gridMax;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetYawRotation(this ref GridInfo gridObj, in int newYaw)
    {
        // Integer division turns degrees into quarter-turn steps: 90 gives 1, 270 gives 3, 45
        // gives 0 and 360 gives 4; the matrices are then rebuilt from the new index.
        gridObj.rotationIndex = newYaw / 90;
        gridObj.InitMatricesFromCurrentCoords();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetNearestBottomCenter(this in GridInfo gridInfo, Vector3 value, bool floorY = true)
    {
        float roundedX, roundedY, roundedZ;
        // An even width puts the footprint's center on a cell boundary, so x snaps to the nearest
        // half-integer, while odd widths snap to whole numbers; with Mathf.RoundToInt's
        // round-half-to-even, an even width and x = 3.0 give RoundToInt(2.5) = 2 and then 2.5, and
        // x = 3.2 gives 3.5.
        if (gridInfo.size.x % 2 == 0)
        {
            roundedX = Mathf.RoundToInt(value.x - 0.5f) + 0.5f;
        }
        else
        {
            roundedX = Mathf.RoundToInt(value.x);
        }


        // Not used in Y because XZ planes should always be facing up, and when they aren't their position shouldn't have changed
        if (floorY)
        {
            // Floors to the quarter-unit row at or below the value: 1.3 becomes 1.25.
            roundedY = Mathf.Floor(value.y / 0.25f) * 0.25f;
        }
        else
        {
            roundedY = value.y;
        }


        if (gridInfo.size.z % 2 == 0)
        {
            roundedZ = Mathf.RoundToInt(value.z - 0.5f) + 0.5f;
        }
        else
        {
            roundedZ = Mathf.RoundToInt(value.z);
        }

        return new Vector3(roundedX, roundedY, roundedZ);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3Int GetNearestMinPosFromBottomCenter(this in GridInfo gridInfo, Vector3 value)
    {
        int roundedX, roundedY, roundedZ;
        if (gridInfo.size.x % 2 == 0)
        {
            roundedX = Mathf.RoundToInt(value.x - 0.5f);
        }
        else
        {
            roundedX = Mathf.RoundToInt(value.x - 0.5f);
        }

        // y becomes a quarter-unit row index with the same rounding as GetVoxel, and x and z shift
        // down half a unit before rounding: (3.5,0.5,2.0) gives (3,2,2), the z coming from
        // RoundToInt(1.5) = 2.
        roundedY = Mathf.RoundToInt(value.y * 4.0f);

        if (gridInfo.size.z % 2 == 0)
        {
            roundedZ = Mathf.RoundToInt(value.z - 0.5f);
        }
        else
        {
            roundedZ = Mathf.RoundToInt(value.z - 0.5f);
        }

        return new Vector3Int(roundedX, roundedY, roundedZ);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetNearestWallCenter(this in GridInfo gridInfo, Vector3 value, Vector3 normal)
    {
        // Only the six exact axis normals are handled; any other normal, including a slightly
        // tilted one, returns the zero vector.
        if (normal == Vector3.left || normal == Vector3.right ||
            normal == Vector3.up || normal == Vector3.down ||
            normal == Vector3.forward || normal == Vector3.back)
        {

            Vector3 returnVal = gridInfo.GetNearestBottomCenter(value, false);

            // Starting from the unfloored bottom center, the coordinate along the normal is reset
            // to the middle of the cell containing value: a right normal with x = 4.9 gives 4.5,
            // and for up or down y keeps value.y.
            if (normal == Vector3.left || normal == Vector3.right)
            {
                returnVal.x = Mathf.Floor(value.x) + 0.5f;
            }
            else if (normal == Vector3.up || normal == Vector3.down)
            {
                returnVal.y = value.y;
            }
            else if (normal == Vector3.forward || normal == Vector3.back)
            {
                returnVal.z = Mathf.Floor(value.z) + 0.5f;
            }
            return returnVal;
        }

        return default(Vector3);
    }




    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static List<Vector3Int> GetAllCoords(Vector3Int minimum, Vector3Int maximum)
    {
        List<Vector3Int> retList = new List<Vector3Int>();

        // Sorting each axis lets the corners come in either order; x is the outer loop and z the
        // inner, so (0,0,0) to (1,1,1) lists (0,0,0), (0,0,1), (0,1,0) and so on for eight
        // coordinates.
        int xStart = Mathf.Min(minimum.x, maximum.x);
        int xEnd = Mathf.Max(minimum.x, maximum.x);

        int yStart = Mathf.Min(minimum.y, maximum.y);
        int yEnd = Mathf.Max(minimum.y, maximum.y);

        int zStart = Mathf.Min(minimum.z, maximum.z);
        int zEnd = Mathf.Max(minimum.z, maximum.z);

        for (int x = xStart; x <= xEnd; ++x)
        {
            for (int y = yStart; y <= yEnd; ++y)
            {
                for (int z = zStart; z <= zEnd; ++z)
                {
                    retList.Add(new Vector3Int(x, y, z));
                }
            }
        }

        return retList;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static List<Vector3Int> GetAllCoords(this in GridInfo gridInfo)
    {
        // Allocates a new list on each call, which GetAllCoordsNonAlloc avoids by filling the
        // caller's list; gridMin must not exceed gridMax on any axis or the list comes back empty.
        List<Vector3Int> retList = new List<Vector3Int>();

        for (int x = gridInfo.gridMin.x; x <= gridInfo.gridMax.x; ++x)
        {
            for (int y = gridInfo.gridMin.y; y <= gridInfo.gridMax.y; ++y)
            {
                for (int z = gridInfo.gridMin.z; z <= gridInfo.gridMax.z; ++z)
                {
                    retList.Add(new Vector3Int(x, y, z));
                }
            }
        }

        return retList;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void GetAllCoordsNonAlloc(this in GridInfo gridInfo, ref List<Vector3Int> coords)
    {
        // Clears first, so earlier contents are dropped while the list's capacity is reused.
        coords.Clear();

        for (int x = gridInfo.gridMin.x; x <= gridInfo.gridMax.x; ++x)
        {
            for (int y = gridInfo.gridMin.y; y <= gridInfo.gridMax.y; ++y)
            {
                for (int z = gridInfo.gridMin.z; z <= gridInfo.gridMax.z; ++z)
                {
                    coords.Add(new Vector3Int(x, y, z));
                }
            }
        }

    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void GetAllSkippedCoordsNonAlloc(this in GridInfo gridInfo, ref List<Vector3Int> coords)
    {
        coords.Clear();

        // The column's x and z are the middle cell of the footprint, with Mathf.RoundToInt sending
        // halves to even: four cells from 0 to 3 give 1.5, rounded to 2, and two cells from 0 to 1
        // give 0.5, rounded to 0.
        Vector3Int bottomCenter = new Vector3Int(
           Mathf.RoundToInt(((float)(gridInfo.gridMax.x - gridInfo.gridMin.x + 1) - 1.0f) / 2.0f) + gridInfo.gridMin.x,
        gridInfo.gridMin.y, Mathf.RoundToInt(((float)(gridInfo.gridMax.z - gridInfo.gridMin.z + 1) - 1.0f) / 2.0f) + gridInfo.gridMin.z);


        for (int y = gridInfo.gridMin.y; y <= gridInfo.gridMax.y; ++y)
        {
            // The bottom row is skipped, so a footprint four rows high adds three coordinates.
            if (y != gridInfo.gridMin.y)
            {
                coords.Add(new Vector3Int(bottomCenter.x, y, bottomCenter.z));
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetIntersectAABB(Vector3Int min, Vector3Int max, Vector3 rayOrigin, Vector3 rayDir, out Vector3Int normal)
    {
        // Set initial t min/max for unattainable situations
        // Calculated must be positive (corrects if wrong side of ray, and doesn't go on forever)
        var minT = int.MinValue;
        // minT and maxT are integers, so the returned point is always rayOrigin plus a whole
        // multiple of rayDir.
        var maxT = int.MaxValue;

        normal = Vector3Int.zero;

        // For each axis, works out where the ray enters and leaves that axis's slab and narrows
        // the shared interval from minT to maxT.
        for (int i = 0; i < 3; i++)
        {
            // Giant legacy method, shouldn't really need checking if rayDir is normalized
            if (rayDir[i] == 0)
            {
                // == CASE : Ray must start in the AABB in this axis ==
                if (rayOrigin[i] < min[i] || rayOrigin[i] > max[i])
                {
                    // A ray with no motion on this axis misses unless its origin already lies
                    // between min and max here; the zero vector is the miss value.
                    return Vector3.zero;
                }
            }
            else
            {
                Vector3Int returnNormal;
                // == CASE: Normal ray ==
                float t1 = (min[i] - rayOrigin[i]) / rayDir[i];
                float t2 = (max[i] - rayOrigin[i]) / rayDir[i];

                // Orders the slab entry before the exit so rays travelling toward negative
                // coordinates are handled the same way.
                if (t1 > t2)
                {
                    var swap = t2;
                    t2 = t1;
                    t1 = swap;
                }

                // Very Agressively rounded up
                if (Mathf.CeilToInt(t1) > minT)
                {
                    // Entry is rounded up and exit down, so the interval keeps only whole
                    // multiples of rayDir inside the slab; origin (-2.5,0.5,0.5), direction
                    // (1,0,0) and box (0,0,0)-(1,1,1) give t1 = 2.5 and t2 = 3.5, so minT = maxT =
                    // 3 and the point returned is (0.5,0.5,0.5).
                    minT = Mathf.CeilToInt(t1);
                    switch (i)
                    {
                        // X
                        case 0:
                            returnNormal = new Vector3Int(-1, 0, 0);
                            break;

                        // Y
                        case 1:
                            returnNormal = new Vector3Int(0, -1, 0);
                            break;

                        // Z
                        default:
                            returnNormal = new Vector3Int(0, 0, -1);
                            break;
                    }
                }
                if (Mathf.FloorToInt(t2) < maxT)
                {
                    maxT = Mathf.FloorToInt(t2);
                    switch (i)
                    {
                        // X
                        case 0:
                            returnNormal = new Vector3Int(1, 0, 0);
                            break;

                        // Y
                        case 1:
                            returnNormal = new Vector3Int(0, 1, 0);
                            break;

                        // Z
                        default:
                            returnNormal = new Vector3Int(0, 0, 1);
                            break;
                    }
                }

                // Must not start outside the boundaries
                if (minT > maxT)
                {
                    // An empty interval ends the loop early; the point at the current minT is
                    // still what gets returned.
                    break;
                }

                if (t1 > minT)
                {
                    minT = Mathf.CeilToInt(t1);
                }

                if (t2 < maxT)
                {
                    maxT = Mathf.FloorToInt(t2);
                }

                if (minT > maxT || maxT < 0)
                {
                    break;
                }
            }
        }

        return new Vector3((rayOrigin + rayDir * minT).x, (rayOrigin + rayDir * minT).y, (rayOrigin + rayDir * minT).z);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool GetRampPlaneIntersect(Vector4 plane, Matrix4x4 rootMatrix, Vector3 lineOrigin, Vector3 lineDir, Vector3 pivotAroundPoint, out Vector3 intersect)
    {
        // Slerp toward identity by 0.99 keeps only a hundredth of the inverse root rotation; the
        // plane's offset is then recomputed so the plane passes through the pivot after the root
        // matrix and that small rotation are applied.
        Quaternion quat = Quaternion.Slerp(Quaternion.Inverse(rootMatrix.rotation), Quaternion.identity, 0.99f);
        Matrix4x4 rotation = Matrix4x4.Rotate(quat);
        plane.w = Vector3.Dot((Vector3)plane, rotation.MultiplyPoint3x4(rootMatrix.MultiplyPoint3x4(pivotAroundPoint)));

        bool result = GetPlaneIntersect(plane, lineOrigin, lineDir, out Vector3 preIntersect);

        // The same small rotation is applied to the hit point, and the result flag is passed
        // through from GetPlaneIntersect.
        intersect = rotation.MultiplyPoint3x4(preIntersect);
        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool GetPlaneIntersect(Vector4 plane, Vector3 lineOrigin, Vector3 lineDir, out Vector3 intersect)
    {
        intersect = Vector3.zero;

        var normal = new Vector3(plane.x, plane.y, plane.z);
        // Only lines heading against the normal, with a dot below -0.001, count; a line from the
        // back side or a parallel one returns false with intersect left at zero.
        var dot = Vector3.Dot(normal, lineDir);
        if (dot > -0.001f) { return false; }

        // With the plane taken as normal · x = plane.w, t is the multiple of lineDir that reaches
        // it: plane (0,1,0,0), origin (0,5,0) and direction (0,-1,0) give t = 5 and the point
        // (0,0,0). The sign of t is not checked.
        float t = (plane.w - Vector3.Dot(normal, lineOrigin)) / dot;
        intersect = lineOrigin + lineDir * t;
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void EncapsulateMachine(this ref Bounds b, GenericMachineInstanceRef machineRef)
    {
        // Replaces b's extents rather than growing them: min goes half a unit below the converted
        // gridMin, and max half a unit beyond the converted gridMax plus a quarter unit up to
        // cover the top row's height.
        Vector3Int min = machineRef.GetGridInfo().gridMin, max = machineRef.GetGridInfo().gridMax;
        b.min = WorldGrid.inst.WorldGridPosToUnityWorldPos(min) - (0.5f * Vector3.one);
        b.max = WorldGrid.inst.WorldGridPosToUnityWorldPos(max) + Vector3.up * 0.25f + (0.5f * Vector3.one);
    }

    #endregion 

    #region Compression
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CompressByteArray(in byte[] bytesToCompress, out byte[] compressedBytes, int count)
    {
        // count sets only the stream's starting capacity and how many leading bytes of the array
        // are compressed.
        using (MemoryStream streamToWrite = new MemoryStream(count))
        {
            using (DeflateStream compressStream = new DeflateStream(streamToWrite, CompressionMode.Compress))
            {
                // Disposing the DeflateStream writes the final compressed block, which is why
                // ToArray runs after the inner using ends; reading the buffer any earlier would
                // return incomplete data.
                compressStream.Write(bytesToCompress, 0, count);
            }

            compressedBytes = streamToWrite.ToArray();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DecompressByteArray(in byte[] bytesToDecompress, ref byte[] decompressedBytes, int maxSize)
    {
        using (MemoryStream currentStream = new MemoryStream(bytesToDecompress))
        using (DeflateStream decompressStream = new DeflateStream(currentStream, CompressionMode.Decompress))
        {
            int totalRead = 0, bytesRead;
            // Read can return fewer bytes than requested, so the loop keeps filling
            // decompressedBytes until maxSize bytes have arrived or the stream ends;
            // decompressedBytes must hold at least maxSize bytes, output past maxSize is dropped,
            // and the number of bytes read is not returned.
            while (totalRead < maxSize && (bytesRead = decompressStream.Read(decompressedBytes, totalRead, maxSize - totalRead)) > 0)
            {
                totalRead += bytesRead;
            }
        }
    }
    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopySimpleStructArray<T>(ref T[] me, in T[] other) where T : struct
    {
        // Unity's Assert calls run only when UNITY_ASSERTIONS is defined, as in the editor and
        // development builds; elsewhere Array.Copy still throws when me is shorter than other.
        Assert.IsNotNull(me);
        Assert.IsNotNull(other);
        Assert.IsTrue(me.Length == other.Length);
        Assert.IsTrue(me.Length > 0 && other.Length > 0);

        System.Array.Copy(other, me, other.Length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopySimpleStructArray<T>(ref List<T> me, in List<T> other)
    {
        // Clears and then appends, so me ends up holding other's elements in order while keeping
        // its own capacity.
        me.Clear();
        me.AddRange(other);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CopySimpleStructArray<T>(ref HashSet<T> me, in HashSet<T> other)
    {
        // me ends up holding exactly other's elements and keeps its own equality comparer.
        me.Clear();
        me.UnionWith(other);
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Sqr(this int me) { return me * me; }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Sqr(this float me) { return me * me; }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Sign(this int me) { return System.Math.Sign(me); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Sign(this float me) { return System.Math.Sign(me); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Abs(this int me) { return System.Math.Abs(me); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Abs(this float me) { return System.Math.Abs(me); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int DivideAndTakeFloor(this int me, in int divisor)
    {
        // Integer division truncates toward zero, so negative values are shifted down by divisor -
        // 1 first: -1 over 2 gives (-2)/2 = -1, and -4 over 2 gives (-5)/2 = -2. The divisor must
        // be positive for this to floor.
        return (me < 0 ? (me - (divisor - 1)) / divisor : me / divisor);
    }

    /// <summary>
    /// Converts float val to integer by rounding towards negative infinity
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int FloorToInt(this float me) { return (int)System.Math.Floor(me); }
    /// <summary>
    /// Converts float val to integer by rounding towards positive infinity
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int CeilToInt(this float me) { return (int)System.Math.Ceiling(me); }
    /// <summary>
    /// Converts float val to closest integer, rounding away from zero if in the middle of two integers
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int RoundToInt(this float me) { return (int)System.Math.Round(me, MidpointRounding.AwayFromZero); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Max(float a, float b) { return (a > b ? a : b); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Min(float a, float b) { return (a < b ? a : b); }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Min(int a, int b) { return (a < b ? a : b); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float Remap(this float me, float from1, float to1, float from2, float to2)
    {
        // Linear map of me from the range from1..to1 onto from2..to2: 5 in 0..10 mapped onto
        // 100..200 gives 150, and inputs outside the first range extrapolate.
        return (me - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Remap(this int me, float from1, float to1, float from2, float to2)
    {
        // The cast truncates toward zero: 7 from 0..10 onto 0..3 gives 2.1, returned as 2, and a
        // result of -2.1 would come back as -2.
        return (int)((me - from1) / (to1 - from1) * (to2 - from2) + from2);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UnsafeCopyToBytes<T>(T value, ref byte[] bytes) where T : unmanaged
    {
        unsafe
        {
            fixed (void* ptr = bytes)
            {
                // Copies the raw bytes of value into the start of bytes in the machine's native
                // layout; no length is checked, so the array must hold at least
                // UnsafeUtility.SizeOf<T>() bytes.
                UnsafeUtility.CopyStructureToPtr(ref value, ptr);
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UnsafeReadFromBytes<T>(out T ret, in byte[] bytes) where T : unmanaged
    {
        unsafe
        {
            fixed (byte* bPtr = bytes)
            {
                // Reinterprets the first SizeOf<T> bytes as a T, the inverse of UnsafeCopyToBytes
                // on the same platform; the array must be at least that long.
                ret = UnsafeUtility.ReadArrayElement<T>(bPtr, 0);
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetElement<T>(this HashSet<T> me)
    {
        // Takes whichever element the enumerator yields first, and HashSet promises no order; the
        // MoveNext result is not checked, so call it only on a non-empty set.
        System.Collections.Generic.HashSet<T>.Enumerator e = me.GetEnumerator();
        e.MoveNext();

        return e.Current;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T First<T>(this List<T> me)
    {
        // The indexer throws ArgumentOutOfRangeException on an empty list, as it does in Last.
        return me[0];
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T Last<T>(this List<T> me)
    {
        return me[me.Count - 1];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AddUnique<T>(this List<T> me, T entry)
    {
        // Contains scans the list linearly, so adding n entries this way costs O(n²) in total; the
        // result tells whether the entry was added.
        if (!(me.Contains(entry)))
        {
            me.Add(entry);
            return true;
        }

        return false;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Shuffle<T>(this IList<T> list)
    {
        // Forward Fisher-Yates: Random.Range with int arguments excludes its maximum, so slot i
        // swaps with a random slot from i to the end, which gives every ordering the same chance.
        for (int i = 0; i < list.Count; i++)
        {
            T temp = list[i];
            int randomIndex = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }

    /// <summary>
    /// USE ONLY IF LIST IS SORTED
    /// Returns the index of a val in a sorted list, or if not found, either -1 or the val it could be inserted
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int FindIndexFromSorted(this List<int> me, in int val)
    {
        // Searches the whole list; a miss returns the bitwise complement of the insertion index, a
        // negative number that ~result turns back into that index.
        return WELVEREL_Utils.FindIndexFromSortedHelper(me, val, 0, me.Count - 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool[] ShuffledBools(int count, float trueRate = 0.5f)
    {
        bool[] liveObjs = new bool[count];
        int randIndex;

        // The number of true slots is floor(count * trueRate), so 10 slots at 0.25 give 2; the
        // loop picks random slots until that many distinct ones are set, so trueRate must stay
        // within 0 to 1 for it to finish.
        int triggerCount = (int)(count * trueRate);
        while (triggerCount > 0)
        {
            randIndex = UnityEngine.Random.Range(0, count);
            if (liveObjs[randIndex] == false)
            {
                --triggerCount;
                liveObjs[randIndex] = true;
            }
        }

        return liveObjs;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int FindIndexFromSortedHelper(List<int> sortedList, in int val, in int startIndex, in int endIndex)
    {
        // Crossed bounds mean val is absent, and startIndex is where it would be inserted:
        // searching [1,3,5] for 4 narrows to start 2 and end 1 and returns ~2 = -3.
        if (startIndex > endIndex) { return ~startIndex; }

        // Midpoint of the current range; both ends are non-negative here, so flooring matches
        // ordinary integer division.
        int middleIndex = startIndex + endIndex;
        middleIndex = middleIndex.DivideAndTakeFloor(2);

        if (sortedList[middleIndex] == val)
        {
            return middleIndex;
        }
        if (val < sortedList[middleIndex])
        {
            return WELVEREL_Utils.FindIndexFromSortedHelper(sortedList, val, startIndex, middleIndex - 1);
        }

        return WELVEREL_Utils.FindIndexFromSortedHelper(sortedList, val, middleIndex + 1, endIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int FindIndexFromSortedHelper(int[] sortedList, in int val, in int startIndex, in int endIndex)
    {
        // Array form of the same recursive binary search, returning the complement of the
        // insertion index on a miss.
        if (startIndex > endIndex) { return ~startIndex; }

        int middleIndex = startIndex + endIndex;
        middleIndex = middleIndex.DivideAndTakeFloor(2);

        if (sortedList[middleIndex] == val)
        {
            return middleIndex;
        }
        if (val < sortedList[middleIndex])
        {
            return WELVEREL_Utils.FindIndexFromSortedHelper(sortedList, val, startIndex, middleIndex - 1);
        }

        return WELVEREL_Utils.FindIndexFromSortedHelper(sortedList, val, middleIndex + 1, endIndex);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int FindIndexFromSorted(this int[] me, in int val)
    {
        // Searches the whole array, which must be sorted in ascending order.
        return WELVEREL_Utils.FindIndexFromSortedHelper(me, val, 0, me.Length - 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float WrappedLerp(float a, float b, float value, float wrapMinBounds, float wrapMaxBounds)
    {
        // When a and b are more than half the wrap range apart, a is moved by one full range
        // before interpolating; the result is unclamped and is not wrapped back into the range.
        if (Mathf.Abs(a - b) > 0.5f * (wrapMaxBounds - wrapMinBounds))
        {
            if (b > a)
            {
                a = a - (wrapMaxBounds - wrapMinBounds);
            }
            else
            {
                a = a + (wrapMaxBounds - wrapMinBounds);
            }
        }
        return Mathf.LerpUnclamped(a, b, value);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 WrappedLerp(Vector3 a, Vector3 b, float value, Vector3 wrapMinBounds, Vector3 wrapMaxBounds)
    {
        Vector3 retval;

        // Each axis is handled on its own with its own range, by the same rule as the float
        // overload.
        if (Mathf.Abs(a.x - b.x) > 0.5f * (wrapMaxBounds.x - wrapMinBounds.x))
        {
            if (b.x > a.x)
            {
                a.x = a.x - (wrapMaxBounds.x - wrapMinBounds.x);
            }
            else
            {
                a.x = a.x + (wrapMaxBounds.x - wrapMinBounds.x);
            }
        }

        if (Mathf.Abs(a.y - b.y) > 0.5f * (wrapMaxBounds.y - wrapMinBounds.y))
        {
            if (b.y > a.y)
            {
                a.y = a.y - (wrapMaxBounds.y - wrapMinBounds.y);
            }
            else
            {
                a.y = a.y + (wrapMaxBounds.y - wrapMinBounds.y);
            }
        }

        if (Mathf.Abs(a.z - b.z) > 0.5f * (wrapMaxBounds.z - wrapMinBounds.z))
        {
            if (b.z > a.z)
            {
                a.z = a.z - (wrapMaxBounds.z - wrapMinBounds.z);
            }
            else
            {
                a.z = a.z + (wrapMaxBounds.z - wrapMinBounds.z);
            }
        }

        retval = new Vector3
            (Mathf.LerpUnclamped(a.x, b.x, value),
            Mathf.LerpUnclamped(a.y, b.y, value),
            Mathf.LerpUnclamped(a.z, b.z, value));
        return retval;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void RotateXZ(int gridRotation, ref int x, ref int z)
    {
        // Only the exact values 0, 90, 180 and 270 are recognised, and any other value leaves x
        // and z untouched; at 90, (x,z) = (1,0) becomes (0,-1) and (0,1) becomes (1,0), while at
        // 270, (1,0) becomes (0,1).
        switch (gridRotation)
        {
            // Z Forward, +X Right case
            case 0:
                break;

            // X Forward, +Z Right case
            case 90:
                int tmpXVal_rot90 = x;
                x = z;
                z = -tmpXVal_rot90;

                break;

            // -Z Forward case
            case 180:
                x = -x;

                z = -z;

                break;

            // -X Forward case
            case 270:
                int tmpXVal_rot270 = x;
                x = -z;
                z = tmpXVal_rot270;
                break;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void RotateXZ(int gridRotation, ref Vector3Int direction)
    {
        // y is left unchanged; only the horizontal components rotate.
        int x = direction.x, z = direction.z;
        RotateXZ(gridRotation, ref x, ref z);
        direction.x = x;
        direction.z = z;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void RotateVectorXZ(int gridRotation, ref Vector3 direction)
    {
        float x = direction.x, z = direction.z;

        // Float form of the same quarter-turn table, applied to local copies of x and z that are
        // written back at the end.
        switch (gridRotation)
        {
            // Z Forward, +X Right case
            case 0:
                break;

            // X Forward, +Z Right case
            case 90:
                float tmpXVal_rot90 = x;
                x = z;
                z = -tmpXVal_rot90;

                break;

            // -Z Forward case
            case 180:
                x = -x;

                z = -z;

                break;

            // -X Forward case
            case 270:
                float tmpXVal_rot270 = x;
                x = -z;
                z = tmpXVal_rot270;
                break;
        }

        direction.x = x;
        direction.z = z;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ProceduralBuilder.AutoOrientationDirection RotationToOrientationEnum(int rotation)
    {
        // 0 and any unlisted angle map to None, and None converts back to 0, so the round trip
        // holds for 0, 90, 180 and 270.
        switch (rotation)
        {
            case 90:
                return ProceduralBuilder.AutoOrientationDirection.Right;
            case 180:
                return ProceduralBuilder.AutoOrientationDirection.Back;
            case 270:
                return ProceduralBuilder.AutoOrientationDirection.Left;

            default:
                return ProceduralBuilder.AutoOrientationDirection.None;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int OrientationEnumToRotation(ProceduralBuilder.AutoOrientationDirection orientation)
    {
        // Any orientation other than Right, Back and Left maps to 0.
        switch (orientation)
        {
            case ProceduralBuilder.AutoOrientationDirection.Right:
                return 90;
            case ProceduralBuilder.AutoOrientationDirection.Back:
                return 180;
            case ProceduralBuilder.AutoOrientationDirection.Left:
                return 270;

            default:
                return 0;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetVolume(this in Vector3 v)
    {
        // Product of the three components; an odd number of negative components gives a negative
        // volume.
        return (v.x * v.y * v.z);
    }

    #region Transform Finding
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetRootmostObjectOfTypeWithTag<T>(Transform t, string tag = "Procedural Object")
    {
        // Walks from t up to the scene root and keeps the topmost transform that has both the
        // component and the tag; if none matches, result stays t and the component is looked up on
        // t, which may not have one.
        Transform result = t, tmp = t;

        while (tmp != null)
        {
            if (tmp.TryGetComponent(out T retvalTmp) && tmp.CompareTag(tag))
            {
                result = tmp;
            }

            tmp = tmp.parent;
        }

        return result.GetComponent<T>();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static GenericMachineInstanceRef FindMachineRef(GameObject g)
    {
        GenericMachineInstanceRefComponent retval = WELVEREL_Utils.GetRootmostObjectOfTypeWithTag<GenericMachineInstanceRefComponent>(g.transform);

        // Assert is compiled out of builds without UNITY_ASSERTIONS, where a missing component
        // fails on the next line with a NullReferenceException instead.
        Assert.IsNotNull(retval);
        return retval.instanceRef;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static MachineBasedLogisticsObject FindRootmostMachineBasedLogisticsObject(Transform t)
    {
        MachineBasedLogisticsObject retval = WELVEREL_Utils.GetRootmostObjectOfTypeWithTag<MachineBasedLogisticsObject>(t);

        Assert.IsNotNull(retval);
        return retval;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static GameObject GetRootmostGameObjectThatStartsWithString(GameObject obj, string name)
    {
        // The name test includes obj itself and uses string.StartsWith, which compares with the
        // current culture.
        return GetRootmostGameObjectWithCustomFunction(obj, (trans) => trans.name.StartsWith(name));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static GameObject GetRootmostGameObjectWithCustomFunction(GameObject obj, System.Func<Transform, bool> function)
    {
        // Includes obj itself and keeps the highest match; when nothing matches, obj is returned
        // rather than null.
        Transform result = obj.transform, current = obj.transform;
        while (current != null)
        {
            if (function(current))
            {
                result = current;
            }

            current = current.parent;
        }

        return result.gameObject;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static GameObject GetFirstParentGameObjectWithCustomFunction(GameObject obj, System.Func<Transform, bool> function)
    {
        // Returns the nearest match, starting with obj itself, or null when no transform up to the
        // root matches.
        Transform current = obj.transform;
        while (current != null)
        {
            if (function(current))
            {
                return current.gameObject;
            }

            current = current.parent;
        }

        return null;
    }
    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Transform CopyTransformUnderNewParent(this Transform source, Transform newParent)
    {
        // Instantiate with a parent clones the whole GameObject with its children and keeps the
        // source's local position, rotation and scale under the new parent.
        Transform c = UnityEngine.Object.Instantiate(source.gameObject, newParent).transform;

        return c;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T CopyObjectUnderNewParent<T>(this T source, Transform newParent, bool deleteChildren = false) where T : UnityEngine.Component
    {
        GameObject c = UnityEngine.Object.Instantiate(source.gameObject, newParent);

        if (deleteChildren)
        {
            // Destroy is deferred to the end of the frame, so the clone still reports its children
            // until then.
            c.transform.DestroyAllChildren();
        }

        return c.GetComponent<T>();
    }




    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DestroyAllChildren(this Transform source)
    {
        // Destroy only marks objects for removal at the end of the frame, so childCount does not
        // shrink during the loop and every index stays valid.
        for (int i = source.childCount - 1; i >= 0; --i)
        {
            GameObject.Destroy(source.GetChild(i).gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DestroyAllChildrenImmediate(this Transform source)
    {
        // DestroyImmediate removes the child at once and the next child moves to index 0, which is
        // why the loop keeps taking index 0 until none are left.
        while (source.childCount > 0)
        {
            GameObject.DestroyImmediate(source.GetChild(0).gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CollapseHierarchyWithComponentType<T>(this Transform xfm, Transform parentXfm = null) where T : UnityEngine.Component
    {
        // Without an explicit target the children move to xfm's own parent, or to the scene root
        // when xfm has none.
        if (parentXfm == null)
        {
            parentXfm = xfm.parent;
        }

        while (xfm.childCount > 0)
        {
            // Reparenting removes the child from xfm, so index 0 always holds the next one;
            // assigning parent keeps world position, and the child's name gains a suffix naming
            // its old container.
            Transform child = xfm.GetChild(0);


            Debug.Assert(child.gameObject.GetComponent<T>() != null, ": Every child of this transform should have this type.");

            child.parent = parentXfm;
            child.name = $"{child.name} (In {xfm.gameObject.name})";
        }

        Debug.Assert(xfm.childCount == 0, ": Should empty this object of children.");

        // The emptied container is destroyed at the end of the frame.
        GameObject.Destroy(xfm.gameObject);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void GetFrustrumPlanes(this Camera cam, out Vector4 leftPlane, out Vector4 rightPlane, out Vector4 topPlane, out Vector4 bottomPlane)
    {
        // Combines the projection with the camera transform's world-to-local matrix and derives
        // each side plane by adding or subtracting one row from the fourth row; the planes are not
        // normalized, and no near or far planes are produced.
        Matrix4x4 worldToCamMatrix = cam.projectionMatrix * cam.transform.worldToLocalMatrix;

        // w is the distance along the normal
        leftPlane = new Vector4(worldToCamMatrix.m30 + worldToCamMatrix.m00,
                worldToCamMatrix.m31 + worldToCamMatrix.m01,
                worldToCamMatrix.m32 + worldToCamMatrix.m02,
                worldToCamMatrix.m33 + worldToCamMatrix.m03);

        rightPlane = new Vector4(worldToCamMatrix.m30 - worldToCamMatrix.m00,
                worldToCamMatrix.m31 - worldToCamMatrix.m01,
                worldToCamMatrix.m32 - worldToCamMatrix.m02,
                worldToCamMatrix.m33 - worldToCamMatrix.m03);

        topPlane = new Vector4(worldToCamMatrix.m30 + worldToCamMatrix.m10,
                worldToCamMatrix.m31 + worldToCamMatrix.m11,
                worldToCamMatrix.m32 + worldToCamMatrix.m12,
                worldToCamMatrix.m33 + worldToCamMatrix.m13);

        bottomPlane = new Vector4(worldToCamMatrix.m30 - worldToCamMatrix.m10,
                worldToCamMatrix.m31 - worldToCamMatrix.m11,
                worldToCamMatrix.m32 - worldToCamMatrix.m12,
                worldToCamMatrix.m33 - worldToCamMatrix.m13);
    }

    // Returns 1 if "p" is on frontside of plane "a",
    // returns 0 if "p" lies on the plane "a",
    // and returns -1 if "p" is on backside of plane "a"
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector3 GetMostCenterPoint(this in Vector4 plane, in Vector3 center, in Vector3 halfSize)
    {
        // Picks the box corner farthest along the plane normal: normal (1,-1,0), center (0,0,0)
        // and halfSize (1,1,1) give (1,-1,1). If even this corner lies behind the plane, the whole
        // box does.
        return new Vector3(
            center.x + (plane.x >= 0 ? halfSize.x : -halfSize.x),
            center.y + (plane.y >= 0 ? halfSize.y : -halfSize.y),
            center.z + (plane.z >= 0 ? halfSize.z : -halfSize.z));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int TestPlaneSide(this Vector4 plane, in Vector3 point)
    {
        // Signed, unnormalized value normal · point + w, matching the planes from
        // GetFrustrumPlanes; only its sign is used.
        float distance = Vector3.Dot(((Vector3)plane), point) + plane.w;        // calculate whether the delta vector between some corner point of the bounds and the plane
                                                                                // intersect their non-negative half vector space.

        if (distance < 0)
        {
            return -1;                                                              // if that's the case, we know that this corner is not visible and we can stop iterating futher 
        }
        else if (distance == 0)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    // Tweaked to use positive side for normal
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool VisibleInFrustrum(in Vector4 leftPlane, in Vector4 rightPlane, in Vector4 topPlane, in Vector4 bottomPlane, Vector3 center, Vector3 halfSize)
    {
        // Get the two corners of the AABB that are most and least likely to be on this Plane's normal vector's negative side (so we can throw out the result early)
        // These are calculated on a per-plane basis, rather than per-AABB, to avoid further amortizing the cost of the frustum culling algorithm.




        if (leftPlane.TestPlaneSide(leftPlane.GetMostCenterPoint(center, halfSize)) < 0)
            return false;        // vector defined by rN.n, where rN is the "most negative corner" of this AABB and n is the left plane normal vector.

        if (rightPlane.TestPlaneSide(rightPlane.GetMostCenterPoint(center, halfSize)) < 0)
            return false;       // vector defined by rN.n, where rN is the "most negative corner" of this AABB and n is the right plane normal vector.

        if (topPlane.TestPlaneSide(topPlane.GetMostCenterPoint(center, halfSize)) < 0)
            return false;         // vector defined by rN.n, where rN is the "most negative corner" of this AABB and n is the top plane normal vector.

        // Only the four side planes are tested, so distance along the view direction never culls,
        // and each plane is tested on its own, so a box outside the frustum near one of its edges
        // can still pass.
        return bottomPlane.TestPlaneSide(bottomPlane.GetMostCenterPoint(center, halfSize)) >= 0;
        // vector defined by rN.n, where rN is the "most negative corner" of this AABB and n is the bottom plane normal vector.
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateParticleSystem(ParticleSystem ps, ref bool state, bool shouldPlay, bool clearOnStop = false)
    {
        if (shouldPlay)
        {
            // Play and Stop are issued only when shouldPlay differs from the stored flag, which is
            // then updated, so calling this every frame does not restart the effect; state false
            // with shouldPlay true plays once and sets state to true. Stop with withChildren false
            // affects only this system, and clearOnStop also removes the live particles.
            if (state != shouldPlay)
            {
                ps.Play();
                state = shouldPlay;
            }
        }
        else if (state != shouldPlay)
        {
            ps.Stop(false, clearOnStop ? ParticleSystemStopBehavior.StopEmittingAndClear : ParticleSystemStopBehavior.StopEmitting);
            state = shouldPlay;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateParticleState(this ParticleSystem ps, ref bool prevState, bool shouldPlay, bool clearOnStop = false)
    {
        // Extension-method form of UpdateParticleSystem, with the same change-only Play and Stop
        // behaviour.
        if (shouldPlay)
        {
            if (prevState != shouldPlay)
            {
                ps.Play();
                prevState = shouldPlay;
            }
        }
        else if (prevState != shouldPlay)
        {
            ps.Stop(false, clearOnStop ? ParticleSystemStopBehavior.StopEmittingAndClear : ParticleSystemStopBehavior.StopEmitting);
            prevState = shouldPlay;
        }
    }

    #region Pooling
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Recycle(this GameObject obj)
    {
        // Destroys the object at the end of the frame; nothing is kept for reuse.
        UnityEngine.Object.Destroy(obj);
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Recycle<T>(this T com) where T : UnityEngine.Component
    {
        com.gameObject.Recycle();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T PoolInstantiateCom<T>(this T obj, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool shouldExpandPool = true) where T : UnityEngine.Component
    {
        // Each call creates a fresh instance with Instantiate at the given position and rotation.
        return UnityEngine.Object.Instantiate(obj, position, rotation);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static GameObject PoolInstantiate(this GameObject obj, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), bool shouldExpandPool = true)
    {
        return UnityEngine.Object.Instantiate(obj, position, rotation);
    }

    #endregion

    #region Components

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        // Copies only when both components have exactly the same runtime type; otherwise returns
        // null and leaves comp unchanged.
        Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        // DeclaredOnly limits the copy to members declared on that exact type, so fields and
        // properties inherited from base classes, including those of Component, are not copied.
        System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.DeclaredOnly;
        System.Reflection.PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (System.Reflection.PropertyInfo pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                // A throwing setter skips only that property, while the field copies below have no
                // such guard.
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch
                {
                } // In case of NotImplementedException being thrown. For some reason specifying that exception didn't seem to catch it, so I didn't catch anything specific.
            }
        }
        System.Reflection.FieldInfo[] finfos = type.GetFields(flags);
        foreach (System.Reflection.FieldInfo finfo in finfos)
        {
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // The new component is added as T; if toAdd's runtime type is not exactly T, GetCopyOf
        // returns null while the new component stays on go.
        return go.AddComponent<T>().GetCopyOf(toAdd);
    }

    // https://stackoverflow.com/questions/8324260/how-can-i-get-all-derived-types-of-a-base-type
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IEnumerable<Type> GetInheritedTypes<T>() where T : class
    {
        // Scans only the assembly that defines T, and IsSubclassOf excludes T itself; the query is
        // lazy, so the type scan runs again each time the result is enumerated.
        return System.Reflection.Assembly.GetAssembly(typeof(T)).GetTypes().Where(myType => myType.IsSubclassOf(typeof(T)));
    }

    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string Inline(this Sprite me)
    {
        // TextMeshPro sprite tag that names the sprite to draw: a sprite named "coin" gives
        // <sprite name="coin">.
        return $"<sprite name=\"{me.name}\">";
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string ExtractFirstNumber(this string text)
    {
        var match = _firstNumberRegex.Match(text);
        // A match such as "1.2.3" fails float.TryParse and yields an empty string; on success the
        // matched text itself is returned, not a reformatted number.
        if (match.Success &&
            float.TryParse(match.Value, out var result))
            return match.Value;
        else
            return String.Empty;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int IndexOfFirstNumber(this string text)
    {
        // A failed match reports index 0, the same as a number at the very start of the text, so
        // this value alone cannot tell the two apart.
        return _firstNumberRegex.Match(text).Index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ClearRenderTexture(RenderTexture rt)
    {
        // Saves the active render texture and restores it at the end so later rendering keeps its
        // target.
        RenderTexture oldRT = RenderTexture.active;
        RenderTexture.active = rt;

        int oldCullingMask = Camera.main.cullingMask;
        // Camera.main must exist or this throws; its culling mask is restored right after the
        // clear.
        Camera.main.cullingMask = 0;

        // Clears colour only, to transparent black, and leaves depth untouched.
        GL.Clear(false, true, Color.clear);

        Camera.main.cullingMask = oldCullingMask;

        RenderTexture.active = oldRT;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DoMainThreadCalls()
    {
        lock (mainThreadCalls)
        {
            if (mainThreadCalls.Count == 0) { return; }

            while (mainThreadCalls.Count > 0)
            {
                // Each action is removed before it runs, so one that throws is not run again; the
                // exception leaves the loop and the remaining actions stay queued. The actions run
                // on whichever thread calls this, so only the main thread should call it.
                Action call = mainThreadCalls[0];
                mainThreadCalls.RemoveAt(0);
                call();
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void CallOnMainThread(Action a)
    {
        // Calls made on the main thread run at once; calls from any other thread are queued under
        // the lock until DoMainThreadCalls runs.
        if (System.Threading.Thread.CurrentThread.ManagedThreadId != mainThreadId)
        {
            lock (mainThreadCalls)
            {
                mainThreadCalls.Add(a);
            }
        }
        else
        {
            a();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SafeDebugLog(string msg)
    {
        // The message is captured in the closure, so a log from a worker thread appears only when
        // the queue is next drained.
        CallOnMainThread(() => Debug.Log(msg));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SafeDebugLogError(string msg)
    {
        CallOnMainThread(() => Debug.LogError(msg));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetNumberOfChunks(string data, int chunkSize)
    {
        // Ceiling division: a length of 10 in chunks of 4 gives 3 and an empty string gives 0;
        // chunkSize must be positive.
        return (data.Length + chunkSize - 1) / chunkSize;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetChunk(string data, int chunkSize, int index)
    {
        // Skips index full chunks, then keeps at most chunkSize characters: "abcdefghij" with size
        // 4 and index 2 gives "ij"; index must be below GetNumberOfChunks or Substring throws.
        return data.Substring(index * chunkSize).Substring(0, Mathf.Min(data.Length - index * chunkSize, chunkSize));
    }







    // ==================================================
    // ==================================================

    // Static Constructor
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static WELVEREL_Utils()
    {
        // Runs once, on the thread that first touches this class, before any member is used; the
        // static field initializers above run first, so mainThreadCalls already exists.
        mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
    }
}
