/*
 * Keeps a registry of Unity objects looked up by name and optionally grouped under a tag, so a
 * whole group can be dropped at once. Objects are added one at a time or from a ResourcesBundle
 * loaded from a Resources path, either synchronously or through a coroutine. Three dictionaries
 * must be kept in step: name to object, tag to object list, and object to tag. The removal methods
 * update all three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CalviNor
{
    public class ResourcesManager : Singleton<ResourcesManager>
    {
        private string commonKey = "common";

        /// <summary>
        /// Keyed by obj.name, so adding a second object with the same name replaces the first one
        /// in this dictionary.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> resourcesDict = new Dictionary<string, UnityEngine.Object>();
        private Dictionary<string, List<UnityEngine.Object>> tagDict = new Dictionary<string, List<UnityEngine.Object>>();
        private Dictionary<UnityEngine.Object, string> objectToTagDict = new Dictionary<UnityEngine.Object, string>();

        public void AddResource(UnityEngine.Object obj, string tag = "")
        {
            resourcesDict[obj.name] = obj;
            if (!string.IsNullOrEmpty(tag))
            {
                List<UnityEngine.Object> tmpObjList;
                if (!tagDict.TryGetValue(tag, out tmpObjList))
                {
                    tmpObjList = new List<UnityEngine.Object>();
                    tagDict[tag] = tmpObjList;
                }
                tmpObjList.Add(obj);
                // An object records only its latest tag here, while adding the same object again
                // appends another entry to the tag's list.
                objectToTagDict[obj] = tag;
            }
        }

        public void AddResources(string resourcesBundlePath)
        {
            GameObject bundleObject = Resources.Load(resourcesBundlePath) as GameObject;
            AddResources(bundleObject.GetComponent<ResourcesBundle>());
        }

        public IEnumerator AddResourcesAsync(string resourcesBundlePath)
        {
            ResourceRequest request = Resources.LoadAsync(resourcesBundlePath);
            // Must be run as a coroutine; yielding the request resumes only once the asset has
            // finished loading.
            yield return request;
            AddResources((request.asset as GameObject).GetComponent<ResourcesBundle>());
        }

        public void AddResources(ResourcesBundle bundle)
        {
            AddResources(bundle.res, bundle.resTag);
        }

        public void AddResources(IEnumerable<UnityEngine.Object> collections, string tag)
        {
            foreach (UnityEngine.Object item in collections)
            {
                AddResource(item, tag);
            }
        }

        public bool RemoveResource(UnityEngine.Object obj)
        {
            string tag;
            if (objectToTagDict.TryGetValue(obj, out tag))
            {
                // List.Remove drops only the first matching entry from the tag's list.
                tagDict[tag].Remove(obj);
                objectToTagDict.Remove(obj);
            }
            return resourcesDict.Remove(obj.name);
        }

        public bool RemoveResourceByName(string name)
        {
            UnityEngine.Object obj;
            // The && stops at a failed lookup, so an unknown name returns false without calling
            // RemoveResource.
            return resourcesDict.TryGetValue(name, out obj) && RemoveResource(obj);
        }

        public bool RemoveResourcesByTag(string tag)
        {
            List<UnityEngine.Object> objList;
            if (tagDict.TryGetValue(tag, out objList))
            {
                //Remove all objects in list
                foreach (UnityEngine.Object obj in new List<UnityEngine.Object>(objList))
                {
                    // The loop walks a copy of the list because RemoveResource removes items from
                    // objList while the loop runs.
                    RemoveResource(obj);
                }
                // The tag's list is now empty, and removing its key means the tag no longer
                // exists.
                return tagDict.Remove(tag);
            }
            else
                return false;
        }

        public void RemoveResources(IEnumerable<UnityEngine.Object> collections)
        {
            foreach (UnityEngine.Object item in collections)
            {
                RemoveResource(item);
            }
        }

        public void RemoveAllResources()
        {
            resourcesDict.Clear();
            tagDict.Clear();
            objectToTagDict.Clear();
        }
    }
}
