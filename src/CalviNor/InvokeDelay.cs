using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalviNor
{
    /// <summary>
    /// Runs an action after a delay on a given object: the object carries the wait, so the action is
    /// dropped when the object is destroyed or deactivated first.
    /// </summary>
    public class InvokeDelay : MonoBehaviour
    {
        public static void Invoke(GameObject target, UnityAction action, float delay)
        {
            InvokeDelay invoker = target.AddComponent<InvokeDelay>();
            invoker.StartCoroutine(invoker.Run(action, delay));
        }

        IEnumerator Run(UnityAction action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
            Destroy(this);
        }
    }
}
