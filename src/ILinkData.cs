namespace FindSystem
{
    /// <summary>
    /// Marks the record classes that BusTracker builds from its replies.
    /// </summary>
    public interface ILinkData
    {
    }
}
