/*
 * Runs QueueObject items one after another. Each item is started, and then a coroutine polls its
 * Status until it reports Completed before the next one begins. Awake stores a static instance so
 * other code can add items through the static methods, which therefore must not run before Awake.
 * Items may be added to the front or back only while the system is waiting. AddQueueWithExecution
 * also appends during a run and starts execution when idle. A long wait can be cut short by
 * CompulsoryEndQueue once the timeout has been reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CalviNor
{
    public class QueueSystem : MonoBehaviour
    {
        /// <summary>
        /// Polling interval and timeout, in seconds, used by QueueListener; about 25 polls make up
        /// one timeout period.
        /// </summary>
        const float retryPeriod = 0.1f;
        const float timeOut = 2.5f;

        IEnumerator queueListener;
        List<QueueObject> queues = new List<QueueObject>();
        QueueObject currentQueue;

        /// <summary>
        /// Set by each Awake, so the most recently awakened QueueSystem receives every static call.
        /// </summary>
        static QueueSystem instance;

        QueueStatus queueSystemStatus;
        float waitingTime;
        bool isListening;
        bool isTimeOut;

        void Awake()
        {
            instance = this;
        }

        //===================================Static Function Area===============================
        static public void ExecuteQueues()
        {
            instance.StartExecuteQueues();
        }

        static public void AddWaitingQueue(QueueObject queue)
        {
            instance.AddQueue(queue);
        }

        static public void AddQueueAtFirst(QueueObject queue)
        {
            instance.AddQueueAtTop(queue);
        }

        static public void AddQueueWithExecution(QueueObject queue)
        {
            instance.AddQueueAndExecute(queue);
        }
        //===================================Static Function Area===============================

        private void StartExecuteQueues()
        {
            // Prevents a second call during a run from starting a parallel chain of items.
            if (queueSystemStatus == QueueStatus.Executing)
                return;
            queueSystemStatus = QueueStatus.Executing;
            NextQueue();
        }

        private void AddQueue(QueueObject queue)
        {
            if (queueSystemStatus == QueueStatus.Waiting)
                queues.Add(queue);
            else
                Debug.LogWarning("ATTENTION: AddQueue - Only valid for queue system waiting");
        }

        private void AddQueueAndExecute(QueueObject queue)
        {
            if (queueSystemStatus == QueueStatus.Executing)
                queues.Add(queue);
            else
            {
                queues.Add(queue);
                StartExecuteQueues();
            }
        }

        private void AddQueueAtTop(QueueObject queue)
        {
            if (queueSystemStatus == QueueStatus.Waiting)
                queues.Insert(0, queue);
            else
                Debug.LogWarning("ATTENTION: AddQueueAtFirst - Only valid for queue system waiting");
        }

        private void ClearQueue()
        {
            queues.Clear();
        }

        private void NextQueue()
        {
            // The front item is taken off the list before it starts, so queues holds only items
            // that have not been started yet.
            if (queues.Count > 0)
            {
                currentQueue = queues[0];
                queues.RemoveAt(0);

                // A null or destroyed entry is skipped by going straight to OnQueueCompleted,
                // which starts the next item.
                if (currentQueue != null)
                {
                    try
                    {
                        currentQueue.QueueStart();
                    }
                    catch (System.Exception e)
                    {
                        // A throwing QueueStart is logged and QueueCompleted is called so the item
                        // can mark itself done; the listener below is started in either case.
                        Debug.LogError(currentQueue.gameObject.name + " : " + e.Message);
                        currentQueue.QueueCompleted();
                    }

                    queueListener = QueueListener();
                    isListening = true;
                    StartCoroutine(queueListener);
                }
                else
                    OnQueueCompleted();
            }
            else
                queueSystemStatus = QueueStatus.Waiting;
        }

        IEnumerator QueueListener()
        {
            waitingTime = 0;
            isTimeOut = false;

            // If the item already reads Completed, for example after a QueueStart that finishes
            // synchronously, the loop body never runs and the next item starts without any wait.
            while (currentQueue.Status != QueueStatus.Completed)
            {
                yield return new WaitForSeconds(retryPeriod);
                waitingTime += retryPeriod;
                // After each timeout period isTimeOut stays true, which lets CompulsoryEndQueue
                // force the item to end. A null or deactivated item instead drops every remaining
                // item and ends the run.
                if (waitingTime >= timeOut)
                {
                    isTimeOut = true;
                    //kill by terminating the game object
                    if (currentQueue == null || !currentQueue.gameObject.activeSelf)
                    {
                        isTimeOut = false;
                        queues.Clear();
                        break;
                    }
                    else
                        waitingTime = 0;
               }
            }

            isTimeOut = false;
            OnQueueCompleted();
        }

        static public void CompulsoryEndQueue()
        {
            // Has an effect only after QueueListener has flagged a timeout; OnQueueCompleted then
            // stops the listener and advances to the next item.
            if (instance.isTimeOut)
            {
                instance.OnQueueCompleted();
                instance.isTimeOut = false;
            }
        }

        void OnQueueCompleted()
        {
            Debug.Log("Single queue completed");
            // The listener is stopped only when one is running. This lets the method be called
            // from the listener itself, from CompulsoryEndQueue, or from the null-item path.
            if (isListening)
                StopCoroutine(queueListener);
            isListening = false;

            if (queues.Count > 0)
                NextQueue();
            else
            {
                queueSystemStatus = QueueStatus.Waiting;
                Debug.Log("Queues all completed");
            }
        }
    } // QueueSystem
}
