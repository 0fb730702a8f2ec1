using UnityEngine;

namespace CalviNor
{
    /// <summary>
    /// A prefab that lists resources to hand to ResourcesManager together, under one tag.
    /// </summary>
    public class ResourcesBundle : MonoBehaviour
    {
        public string resTag;
        public Object[] res;
    }
}
