/*
 * Base for items run by QueueSystem, which calls QueueStart and then waits until Status reads
 * Completed before moving on.
 */
using UnityEngine;

namespace CalviNor
{
    public abstract class QueueObject : MonoBehaviour
    {
        private QueueStatus status;

        public QueueStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        abstract public void QueueStart();
        abstract public void QueueCompleted();
    } // QueueObject

}
