/// <summary>
/// Creates default instances of a type and runs spawn generator jobs synchronously.
/// </summary>
public static class JobSerialization
{
    public static T Serialize<T>() where T : new()
    {
        return new T();
    }

    public static void RunJob(JobifiedSpawnGenerator job)
    {
        job.Execute();
    }
}
