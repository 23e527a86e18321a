using UnityEngine;

public class DatabankEntryData : UniqueIdScriptableObject
{
    [System.NonSerialized] public string title;
    public string titleHash;
    public string link;
	[TextArea(5, 10)]
	[System.NonSerialized] public string longDescription;
	public string longDescriptionHash;
    public DatabankCategoryData category;
	public KnowledgePanelEntryData knowledgePanel;

	[Space(10)]
	public bool redacted;

	public bool IsValid()
	{
		return true;
	}
}
