namespace CalviNor
{
    /// <summary>
    /// Simple queue.
    /// It processes methods when execute queue as void method
    /// good for some simple methods
    /// no parameters, and no results returns.
    /// </summary>
    public class SimpleQueue : QueueObject
    {
        private event MethodVoid executeActions;

        public SimpleQueue(MethodVoid action)
        {
            executeActions += action;
        }

        override public void QueueStart()
        {
            // The actions run synchronously and the status is already Completed on return, so the
            // queue system moves on at its first check.
            Status = QueueStatus.Executing;
            if (executeActions != null)
                executeActions();
            QueueCompleted();
        }

        override public void QueueCompleted()
        {
            Status = QueueStatus.Completed;
        }
    } // SimpleQueue
}
