/*
 * Base log message that the cards display. Subclasses override type, ID and ToString, and
 * SystemLogUI matches cards on the type and ID pair. A plain instance reports type System and ID
 * 0, the defaults of getter-only auto-properties, and shows its message field.
 */
using UnityEngine;

public class SystemMessageInfo
{
    public virtual MessageType type { get; }
    public virtual int ID { get; }

    public string message;
    public float timeLastChanged;
    public string senderDisplayName;
    public int threatLevel;

    public enum MessageType
    {
        System, 
        Quest, 
        Warning, 
        Collection, 
        Scanned, 
        Tutorial, 
        TechActivated, 
        Databank,
        ResourceAvailable,
        FrequencyDiscovered
    }

    public override string ToString()
    {
        return message;
    }

    /// <summary>
    /// The base only stamps timeLastChanged, and overrides call it first and then copy their own
    /// fields from the newer message.
    /// </summary>
    public virtual void Update(SystemMessageInfo other)
    {
        timeLastChanged = Time.time;
    }

    /// <summary>
    /// Returns an opening rich-text tag for cyan, "&lt;color=#00FFFF&gt;", which callers close with
    /// "&lt;/color&gt;".
    /// </summary>
    public string GetTextHighlightColor()
    {
        return $"<color=#{ColorUtility.ToHtmlStringRGB(Color.cyan)}>";
    }

    public string GetTextUrgentColor()
    {
        return $"<color=#{ColorUtility.ToHtmlStringRGB(Color.red)}>";
    }
}
