using System.Runtime.CompilerServices;
using UnityEngine;

public class GameApplication : MonoBehaviour
{
	public static GameApplication _instance;

	public bool memoryTreeCanBuild;

	public static GameApplication instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GameApplication").AddComponent<GameApplication>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResponseLoggingDoNotification(string message, string sender)
	{
		Debug.Log(string.IsNullOrEmpty(sender) ? message : sender + ": " + message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MemoryTreePlacingHandleResponse(bool canBuild)
	{
		memoryTreeCanBuild = canBuild;
	}
}
