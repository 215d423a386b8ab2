// Stand-in for the Radical helper scripts: removing a component, and parenting that keeps the
// child's local position, rotation and scale instead of its world ones.
using System;
using UnityEngine;

public static class Radical
{
	public static void RemoveComponent(GameObject go, Type type)
	{
		foreach (Component c in go.m_components.ToArray())
		{
			if (type.IsInstanceOfType(c))
			{
				UnityEngine.Object.DestroyImmediate(c);
			}
		}
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		child.transform.setParent(parent.transform, false);
	}
}
