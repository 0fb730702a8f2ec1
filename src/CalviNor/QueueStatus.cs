namespace CalviNor
{
    /// <summary>
    /// A queue (and the queue system) starts Waiting.
    /// </summary>
    public enum QueueStatus
    {
        Waiting,
        Executing,
        Completed
    }
}
