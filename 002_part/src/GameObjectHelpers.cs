/*
 * Static helpers that search a transform hierarchy: by name through all descendants, for a
 * component on a named child, and for a component on the nearest ancestor.
 */
using UnityEngine;

public class GameObjectHelpers
{
	public static Transform FindChildRecursive(Transform trans, string name)
	{
		// Depth-first, checking each child before its own descendants, so the first match in that
		// order wins; returns null when nothing matches.
		for(int i = 0; i < trans.GetChildCount(); ++i)
		{
			Transform child = trans.GetChild(i);
			if(child.name == name)
				return child;

			Transform ret = FindChildRecursive(child, name);
			if(null != ret)
				return ret;
		}

		return null;
	}

	public static T GetComponentInSpecificChild< T >(GameObject obj, string childName) where T : Component
	{
		Transform child = obj.transform.FindChild(childName);
		if (null == child)
		{
			return null;
		}

		return child.gameObject.GetComponent<T>();
	}

    public static T GetComponentInParentRecursive<T>(GameObject obj) where T : Component
    {
        // Starts at the parent, so a component on obj itself is never returned; returns null once
        // the root is passed.
        Transform parentTransform = obj.transform.parent;
        if (null == parentTransform)
        {
            return null;
        }

        GameObject parent = parentTransform.gameObject;
        if (null == parent)
        {
            return null;
        }

        T component = parent.GetComponent<T>();
        if (null != component)
        {
            return component;
        }

        return GetComponentInParentRecursive<T>(parent);
    }
}
