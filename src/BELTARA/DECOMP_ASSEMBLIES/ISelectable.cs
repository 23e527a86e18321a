// Token: 0x02000351 RID: 849
public interface ISelectable
{
	// Token: 0x060016D0 RID: 5840
	void Select(bool selected);

	ISelectable.CardType myCardType { get; }

	/// <summary>
	/// Declaring gameObject lets a Unity component satisfy this member with its own inherited
	/// property.
	/// </summary>
	UnityEngine.GameObject gameObject { get; }

	UnityEngine.RectTransform GetRect();

	float GetHeight();

	void Expand(bool expand);

	public enum CardType
	{
		Category,
		Entry
	}
}
