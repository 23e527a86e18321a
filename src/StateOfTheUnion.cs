using System.Collections.Generic;

/// <summary>
/// Collects power values: each TestPowerRecording call appends one entry to testPowerRecordings.
/// </summary>
public class StateOfTheUnion
{
	public bool testRecordingEnabled;

	public List<int> testPowerRecordings = new List<int>();

	public void TestPowerRecording(int powerValue)
	{
		testPowerRecordings.Add(powerValue);
	}
}
