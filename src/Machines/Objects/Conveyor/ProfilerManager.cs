/*
 * Nested timing helper: each start pushes a timestamp and each end pops the latest one, storing
 * elapsed milliseconds under a label.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Pumpkin
{
  public static class ProfilerManager
  {
    public static readonly Stack<long> startTimes = new Stack<long>();
    public static readonly Dictionary<string, double> lastDurationsMs = new Dictionary<string, double>();

    public static void StartProfile()
    {
      startTimes.Push(Stopwatch.GetTimestamp());
    }

    public static void EndProfile(string label)
    {
      // An end with no matching start is ignored.
      if (startTimes.Count == 0)
        return;
      // Ticks times 1000 over Stopwatch.Frequency gives milliseconds; a repeated label overwrites
      // its last value.
      lastDurationsMs[label] = (Stopwatch.GetTimestamp() - startTimes.Pop()) * 1000.0 / Stopwatch.Frequency;
    }
  }
}
