/*
 * Null-tolerant helpers for GameObjects and Transforms: toggling active state only when it
 * differs, getting components and parents, three ways of reparenting, search by name, single-axis
 * local position setters, and recursive layer changes. The three reparenting methods differ in
 * what they keep: the world placement, the local values, or nothing, with the local transform
 * reset to identity. Each of them can then pass the parent's layer down the child's whole tree
 * through ChangeLayerToParent and ChangeLayerWithChildren, which walk the tree with
 * GameObjectRecursiveProcessFromParent.
 */
using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// Null-safe GameObject and Transform helpers, callable as statics or as extension methods.
	/// The layerChange flags give the child and all its descendants the new parent's layer.
	/// </summary>
	public static class CSTransform
	{
		public static bool SetSafeActive(this GameObject obj, bool active)
		{
			if (obj == null)
			{
				// False only for a null object; true means the object now has the requested active
				// state.
				return false;
			}
			// SetActive is skipped when the object is already in that state.
			if (obj.activeSelf != active)
			{
				obj.SetActive(active);
			}
			return true;
		}

		public static void SetSafeActive(this Component component, bool active)
		{
			if (component != null)
			{
				SetSafeActive(component.gameObject, active);
			}
		}

		public static T GetSafeComponent<T>(this GameObject obj) where T : Component
		{
			return obj == null ? null : obj.GetComponent<T>();
		}

		public static GameObject GetParent(this GameObject obj)
		{
			if (obj == null || obj.transform.parent == null)
			{
				return null;
			}
			return obj.transform.parent.gameObject;
		}

		/// <summary>
		/// Keeps the world position, rotation and scale, as assigning Transform.parent does.
		/// </summary>
		public static void SetParent(this GameObject child, GameObject parent, bool layerChange = false)
		{
			if (child == null)
			{
				return;
			}
			// A null parent moves the child to the scene root.
			child.transform.parent = parent == null ? null : parent.transform;
			ChangeLayerToParent(child, parent, layerChange);
		}

		public static void SetParentNoChangeLocalTransform(this GameObject child, GameObject parent, bool layerChange = false)
		{
			if (child == null)
			{
				return;
			}
			Transform t = child.transform;
			// The local values are saved because assigning the parent recomputes them to keep the
			// world placement; restoring them keeps the same offsets under the new parent.
			Vector3 position = t.localPosition;
			Quaternion rotation = t.localRotation;
			Vector3 scale = t.localScale;
			t.parent = parent == null ? null : parent.transform;
			t.localPosition = position;
			t.localRotation = rotation;
			t.localScale = scale;
			ChangeLayerToParent(child, parent, layerChange);
		}

		public static void SetParentAndResetTransform(this GameObject child, GameObject parent, bool layerChange = false)
		{
			if (child == null)
			{
				return;
			}
			Transform t = child.transform;
			t.parent = parent == null ? null : parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			ChangeLayerToParent(child, parent, layerChange);
		}

		private static void ChangeLayerToParent(GameObject child, GameObject parent, bool layerChange)
		{
			// No layer change happens without a parent, even when layerChange is set.
			if (layerChange && parent != null)
			{
				ChangeLayerWithChildren(child, parent.layer);
			}
		}

		/// <summary>
		/// Depth first, the object itself before its children.
		/// </summary>
		public static GameObject SearchObjectFromName(GameObject obj, string name)
		{
			if (obj == null)
			{
				return null;
			}
			// Names must match exactly; with duplicate names the first one found in depth-first
			// order is returned.
			if (obj.name == name)
			{
				return obj;
			}
			return SearchObjectChildFromName(obj, name);
		}

		/// <summary>
		/// Only descendants are searched; obj itself is not tested here.
		/// </summary>
		public static GameObject SearchObjectChildFromName(GameObject obj, string name)
		{
			if (obj == null)
			{
				return null;
			}
			foreach (Transform child in obj.transform)
			{
				GameObject found = SearchObjectFromName(child.gameObject, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static void SetLocalX(this Transform t, float x)
		{
			// localPosition returns a copy of the struct, so the copy is edited and then assigned
			// back.
			Vector3 p = t.localPosition;
			p.x = x;
			t.localPosition = p;
		}

		public static void SetLocalY(this Transform t, float y)
		{
			Vector3 p = t.localPosition;
			p.y = y;
			t.localPosition = p;
		}

		public static void SetLocalZ(this Transform t, float z)
		{
			Vector3 p = t.localPosition;
			p.z = z;
			t.localPosition = p;
		}

		public static void ChangeLayerWithChildren(GameObject obj, int layer)
		{
			// The object's own layer is set as well as every descendant's.
			GameObjectRecursiveProcessFromParent(obj, o => o.layer = layer);
		}

		public static void ChangeLayerWithChildren(GameObject obj, eLayer layer)
		{
			ChangeLayerWithChildren(obj, (int)layer);
		}

		/// <summary>
		/// Calls func on obj and then on each descendant, parents before their children.
		/// </summary>
		public static void GameObjectRecursiveProcessFromParent(GameObject obj, System.Action<GameObject> func)
		{
			if (obj == null)
			{
				return;
			}
			func(obj);
			foreach (Transform child in obj.transform)
			{
				GameObjectRecursiveProcessFromParent(child.gameObject, func);
			}
		}
	}
}
