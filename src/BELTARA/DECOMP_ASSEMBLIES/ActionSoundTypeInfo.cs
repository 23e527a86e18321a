using System;

// Token: 0x02000005 RID: 5
[Serializable]
public class ActionSoundTypeInfo
{
	// Token: 0x0400000D RID: 13
	public PlayerAction _action;

	// Token: 0x0400000E RID: 14
	public SoundType _soundType;

	// Token: 0x0400000F RID: 15
	public FMODAudioSource _event;

	/// <summary>
	/// Unity deserializes this array as empty, not null, once it has been saved.
	/// </summary>
	public ActionSoundTypeEntry[] entries;
}
