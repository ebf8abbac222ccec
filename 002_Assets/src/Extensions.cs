/*
 * Helpers for Unity objects, plus one string helper. They cover component lookup or creation,
 * parent and child navigation, transform reset, bulk destruction and combined renderer bounds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Jalberel.Shared.Models.Util;
using Random = UnityEngine.Random;
using Bounds = UnityEngine.Bounds;

public static class Extensions
{
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : MonoBehaviour
    {
        T component = gameObject.GetComponent<T>();
        // T is a MonoBehaviour, so this uses Unity's null check, which also treats a destroyed
        // component as missing.
        if (component == null)
        {
            return gameObject.AddComponent<T>();
        }

        return component;
    }

    public static T GetOrAddComponent<T>(this Transform transform) where T : MonoBehaviour
    {
        T component = transform.gameObject.GetComponent<T>();
        if (component == null)
        {
            return transform.gameObject.AddComponent<T>();
        }

        return component;
    }

    public static T GetOrAddComponent<T>(this MonoBehaviour monobehaviour) where T : MonoBehaviour
    {
        T component = monobehaviour.gameObject.GetComponent<T>();
        if (component == null)
        {
            return monobehaviour.gameObject.AddComponent<T>();
        }

        return component;
    }

    public static string TrimWhiteSpace(this string value)
    {
        // Null and empty input both return an empty string.
        if (string.IsNullOrEmpty(value)) return String.Empty;

        value = value.Trim();
        const string Pattern = "\\s+";
        var rgx = new Regex(Pattern);
        // Each run of whitespace, including tabs and newlines, becomes one space. For example, "
        // a \t\n b " becomes "a b".
        value = rgx.Replace(value, " ");
        return value;
    }

    /// <summary>Get parent of a monobehaviour instance</summary>
    public static GameObject GetParent<T>(this T caller)
    {
        // Only a MonoBehaviour, a Transform or a GameObject is handled. Any other caller gets
        // null. The object must have a parent, because parent is dereferenced directly.
        if (caller is MonoBehaviour)
        {
            MonoBehaviour callerIsMonoBehaviour = caller as MonoBehaviour;
            return callerIsMonoBehaviour.transform.parent.gameObject;
        }
        if (caller is Transform)
        {
            Transform callerIsTransform = caller as Transform;
            return callerIsTransform.parent.gameObject;
        }
        if (caller is GameObject)
        {
            GameObject callerIsGameObject = caller as GameObject;
            return callerIsGameObject.transform.parent.gameObject;
        }

        return null;
    }

    public static Transform FindChild(this GameObject gameObject, string path)
    {
        // Delegates to Transform.FindChild, which takes a slash-separated path.
        return gameObject.transform.FindChild(path);
    }

    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        // Only direct children are searched, and the first exact name match wins. Null means no
        // child matched.
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
        }
        return null;
    }

    public static T GetComponentInParentRecursively<T>(this GameObject gameObject)
    {
        // GetComponentInParent already searches this object and its ancestors. On a miss, the
        // search repeats from the parent object.
        T component = gameObject.GetComponentInParent<T>();
        if (component != null)
        {
            return component;
        }
        return gameObject.GetParent<GameObject>().GetComponentInParentRecursively<T>();
    }

    public static T GetComponentInParentRecursively<T>(this MonoBehaviour behaviour)
    {
        T component = behaviour.gameObject.GetComponentInParent<T>();
        if (component != null)
        {
            return component;
        }
        return behaviour.gameObject.GetParent().GetComponentInParentRecursively<T>();
    }

    public static void ResetLocalTransforms(this Transform transform)
    {
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
    }

    public static void RemoveAndDestroyObjects<T>(this List<T> list) where T : UnityEngine.Object
    {
        int count = list.Count;
        // Every element is passed to Destroy, and then the list is emptied so it holds no
        // references to destroyed objects. Unity performs the destruction later in the frame.
        for (int i = count - 1; i >= 0; i--)
        {
            T listElement = list[i];
            UnityEngine.Object.Destroy(listElement);
        }
        list.Clear();
    }

    //
    //	extracts the bounds (including child bounds) of a GameObject
    //
    public static Bounds GetRendererBounds(this GameObject self)
    {
        // get my renderer
        var rend = self.GetComponent<Renderer>();

        // initialize the bounds with my renderer bounds, or a tiny bounds if it doesnt exist
        var bounds = rend != null
            ? rend.bounds
            : new Bounds(self.transform.position, Vector3.zero);

        // get all child renderers
        var childRends = self.GetComponentsInChildren<Renderer>();

        // encapsulate child bounds
        for (int i = 0; i < childRends.Length; i++)
        {
            // GetComponentsInChildren includes this object's own renderer, which already seeded
            // the bounds. When there is no own renderer, the zero-size seed keeps the transform
            // position inside the result.
            if (childRends[i] != rend)
            {
                bounds.Encapsulate(childRends[i].bounds);
            }
        }

        // return the bounds
        return bounds;
    }
}
