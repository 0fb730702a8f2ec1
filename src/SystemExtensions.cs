/*
 * Extension methods for converting between bool and int, for random picks and shuffles over lists,
 * and for common operations on GameObject, Transform and UI Image. The random helpers share one
 * System.Random instance. The position helpers use RectTransform members when the transform is
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SystemExtensions
{
    /// <summary>
    /// Shared by Shuttle, GetRandomValue and PopRandomValue.
    /// </summary>
    private static System.Random random = new System.Random();

    /// <summary>
    /// true => 1, false => 0
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static int ToInt(this bool self)
    {
        if (self)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// 1 => true, 0 => false, others log error message
    /// </summary>
    /// <param name="self"></param>
    /// <returns></returns>
    public static bool ToBool(this int self)
    {
        if (self == 1)
            return true;
        else if (self == 0)
            return false;
        // Any value other than 0 or 1, such as 2 or -1, is logged and treated as false.
        Debug.Log("int.ToBool() : int not equal 1 or 0 !");
        return false;
    }

    public static void InvokeDelegate(this MonoBehaviour self, UnityEngine.Events.UnityAction action, float delay)
    {
        CalviNor.InvokeDelay.Invoke(self.gameObject, action, delay);
    }

    public static void Shuttle<T>(this IList<T> list)
    {
        // Fisher–Yates shuffle in place. Walking n down from the last index, each slot swaps with
        // a random index from 0 to n, itself included. For three items, index 2 swaps with one of
        // 0 to 2, then index 1 swaps with 0 or 1.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = random.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T GetRandomValue<T>(this IList<T> list)
    {
        // Random.Next(Count) returns a value from 0 to Count-1; on an empty list it returns 0, so
        // the index access throws.
        return list[random.Next(list.Count)];
    }

    /// <summary>
    /// Pop the random value of the list.
    /// </summary>
    /// <returns>The random value.</returns>
    /// <param name="list">List.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T PopRandomValue<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
            throw new Exception("List is null or Count is equal to zero");
        // A single item is taken directly and the list is cleared, without a random draw.
        if (list.Count == 1)
        {
            T v0 = list[0];
            list.Clear();
            return v0;
        }
        int rdm = random.Next(list.Count);
        T value = list[rdm];
        // RemoveAt shifts the later items down, so the remaining items keep their order.
        list.RemoveAt(rdm);
        return value;

    }

    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        // Depth-first over the whole hierarchy: each child's descendants are changed before the
        // next sibling.
        foreach (Transform t in gameObject.transform)
        {
            t.gameObject.SetLayerRecursively(layer);
        }
    }

    public static void SetLayerRecursively(this GameObject gameObject, string layerName)
    {
        // The name is resolved once, and the int overload then handles all descendants.
        int layer = LayerMask.NameToLayer(layerName);
        gameObject.layer = layer;
        foreach (Transform t in gameObject.transform)
        {
            t.gameObject.SetLayerRecursively(layer);
        }
    }


    public static GameObject ToInstantiate(this GameObject prefab)
    {
        // The instance is placed at the world origin with no rotation and no parent.
        return UnityEngine.Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
    }

    public static GameObject ToInstantiate(this GameObject prefab, Transform parent)
    {
        GameObject instance = prefab.ToInstantiate();

        Transform instTs = instance.transform;
        // SetParent keeps the world position by default, so the instance stays at the origin while
        // its local scale is forced to one.
        instTs.SetParent(parent);
        instTs.localScale = Vector3.one;

        return instance;
    }

    public static RectTransform rectTransform(this GameObject self)
    {
        return self.GetComponent<RectTransform>();
    }

    public static RectTransform ToRectTransform(this Transform transform)
    {
        if (transform is RectTransform)
            return transform as RectTransform;
        else
            throw new System.InvalidCastException();
    }

    public static Vector3 CorrectPosition(this Transform self)
    {
        // UI elements report anchoredPosition3D and other transforms report localPosition.
        // SetCorrectPosition writes the same member, so a value read here can be written back
        // unchanged.
        RectTransform recT = self as RectTransform;
        if (recT != null)
            return recT.anchoredPosition3D;
        else
            return self.localPosition;
    }


    public static void SetCorrectPosition(this Transform self, Vector3 pos)
    {
        RectTransform recT = self as RectTransform;
        if (recT != null)
            recT.anchoredPosition3D = pos;
        else
            self.localPosition = pos;
    }

    public static Transform FindRecursively(this Transform self, string name)
    {
        // Depth-first: each child's own subtree is searched before its next sibling. Self is never
        // matched, and the first hit in that order is returned.
        foreach (Transform child in self)
        {
            if (child.name == name)
                return child;
            Transform found = child.FindRecursively(name);
            if (found != null)
                return found;
        }
        return null;
    }

    public static void SetParentAndKeepScale(this Transform self, Transform parent)
    {
        Vector3 originScale = self.lossyScale;

        Vector3 parentScale = parent.lossyScale;
        // The parent's lossy scale divided by the root's, per axis. The new local scale is the
        // original lossy scale divided by this ratio; for example, self 2, parent 4 and root 2
        // give a ratio of 2 and a local scale of 1.
        Vector3 parentRootScale = new Vector3(parentScale.x / parent.root.lossyScale.x, parentScale.y / parent.root.lossyScale.y, parentScale.z / parent.root.lossyScale.z); //Transform.root
        self.SetParent(parent);
        self.localScale = new Vector3(originScale.x / parentRootScale.x, originScale.y / parentRootScale.y, originScale.z / parentRootScale.z);
    }

    public static void SetOpacity(this Image self, float alpha)
    {
        // Image.color is a struct value, so a whole new Color with the old RGB and the new alpha
        // has to be assigned.
        self.color = new Color(self.color.r, self.color.g, self.color.b, alpha);
    }
}
