/*
 * Pools prefab instances by prefab name so that deactivated objects are reused instead of created
 * again. Callers give an object back to the pool by deactivating it. Instantiate returns the first
 * inactive object it finds, or creates and records a new instance. The string overloads load the
 * prefab from Resources and go through the same path, and Flush, Clear and Delete trim or forget a
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalviNor
{
    public static class ReuseableObjectManager
    {
        private static Dictionary<string, List<GameObject>> _objectPool = new Dictionary<string, List<GameObject>>();

        public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (_objectPool.ContainsKey(prefab.name))
            {
                List<GameObject> _pool = _objectPool[prefab.name];
                for (int i = 0; i < _pool.Count; i++)
                {
                    // Destroyed objects compare equal to null in Unity. They are removed, and i is
                    // stepped back so the element shifted into this slot is still checked.
                    if (_pool[i] == null)
                    {
                        _pool.RemoveAt(i);
                        i--;
                    }
                    else if (!_pool[i].activeSelf)
                    {
                        // A reused object receives only the new position and rotation before it is
                        // reactivated; its parent, scale and component state stay as they were.
                        _pool[i].transform.position = position;
                        _pool[i].transform.rotation = rotation;

                        _pool[i].gameObject.SetActive(true);
                        return _pool[i];
                    }
                }
                GameObject ob = Object.Instantiate(prefab, position, rotation) as GameObject;
                _pool.Add(ob);
                _pool = null;

                return ob;
            }
            else
            {
                List<GameObject> _pool = new List<GameObject>();
                GameObject ob = Object.Instantiate(prefab, position, rotation) as GameObject;
                _pool.Add(ob);
                _objectPool.Add(prefab.name, _pool);
                _pool = null;

                return ob;
            }
        }

        public static GameObject Instantiate(string prefabName, Transform parent)
        {
            // SetParent keeps the world position by default, so the object stays at the world
            // origin, and its local scale is then reset to one.
            GameObject go = Instantiate(prefabName, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            return go;
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            // Both branches load the prefab from Resources on every call and pass it to the prefab
            // overload, which pools it under the loaded asset's name.
            if (_objectPool.ContainsKey(prefabName))
            {
                try
                {
                    return Instantiate(Resources.Load(prefabName) as GameObject, position, rotation);
                }
                catch (UnityException ue)
                {
                    Debug.LogError(ue.Message);
                    return Instantiate(Resources.Load(prefabName) as GameObject, position, rotation);
                }
            }
            else
                return Instantiate(Resources.Load(prefabName) as GameObject, position, rotation);
        }

        // remainingObjectsNumber = 0 => delete all that the pool holds
        public static bool Flush(string prefabName, uint remainingObjectsNumber = 0)
        {
            if (!_objectPool.ContainsKey(prefabName))
                return false;

            List<GameObject> _pool = _objectPool[prefabName];
            // Iterates backwards so RemoveAt does not shift entries not yet visited. With a
            // nonzero limit, only inactive objects are destroyed, and only while the list is
            // longer than the limit. For example, five objects with two active at the front and a
            // limit of 2 lose their three inactive ones. A limit of 0 destroys every object,
            // active ones included.
            for (int i = _pool.Count - 1; i >= 0; i--)
            {
                if (remainingObjectsNumber == 0 || (!_pool[i].activeSelf && _pool.Count > remainingObjectsNumber))
                {
                    // Object.Destroy takes effect at the end of the current frame.
                    Object.Destroy(_pool[i]);
                    _pool.RemoveAt(i);
                }
            }
            _pool = null;
            return true;
        }

        public static bool Clear(string prefabName)
        {
            if (!_objectPool.ContainsKey(prefabName))
                return false;

            // Only forgets the pooled objects; they are not destroyed and remain in the scene.
            _objectPool[prefabName].Clear();
            return true;
        }

        public static bool Delete(string prefabName)
        {
            if (!Clear(prefabName))
                return false;
            _objectPool.Remove(prefabName);
            return true;
        }
    } // ReuseableObjectManager
}
