/*
 * Forwards error messages to Unity's console error log.
 */
namespace Pumpkin
{
  public static class Debugger
  {
    public static void LogError(string message)
    {
      UnityEngine.Debug.LogError(message);
    }
  }
}
