public partial struct GridInfo
{
    /// <summary>
    /// Held as an interface reference, so copies of the struct share one list.
    /// </summary>
    public IMachineList graphToUpdate;
}
