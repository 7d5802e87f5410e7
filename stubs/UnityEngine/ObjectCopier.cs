// Stand-in internals (Unity engine): Instantiate's copy of a GameObject hierarchy, a component's object, or an asset.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
        {
            if ((object)original == null || original.m_destroyed)
            {
                throw new ArgumentException("Nothing to copy: null or destroyed");
            }
            if (original is GameObject go)
            {
                return CloneGameObject(go, parent, worldPositionStays, pose, null);
            }
            if (original is Component c)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                CloneGameObject(c.gameObject, parent, worldPositionStays, pose, map);
                return map[c];
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Serialization.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so)
            {
                Lifecycle.AwakeScriptable(so);
            }
            return copy;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose,
            Dictionary<Object, Object> map)
        {
            map ??= new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> originals = new List<Component>();
            GameObject root = new GameObject(original.name + "(Clone)", original.transform is RectTransform,
                parent == null ? SceneManager.TargetScene : null);
            root.m_constructing = true;
            CloneInto(original, root, map, originals);
            foreach (Component c in originals)
            {
                Serialization.CopyFields(c, map[c], map);
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays);
            }
            if (pose.HasValue)
            {
                root.transform.position = pose.Value.Item1;
                root.transform.rotation = pose.Value.Item2;
            }
            root.m_constructing = false;
            Lifecycle.Activate(root);
            return root;
        }

        /// <summary>Makes the components and children of clone like original's (fields are copied afterwards).</summary>
        private static void CloneInto(GameObject original, GameObject clone, Dictionary<Object, Object> map, List<Component> originals)
        {
            map[original] = clone;
            clone.layer = original.layer;
            clone.tag = original.tag;
            clone.m_activeSelf = original.m_activeSelf;
            Transform from = original.transform;
            Transform to = clone.transform;
            map[from] = to;
            to.m_localPosition = from.m_localPosition;
            to.m_localRotation = from.m_localRotation;
            to.m_localScale = from.m_localScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.anchorMin = rf.anchorMin;
                rt.anchorMax = rf.anchorMax;
                rt.pivot = rf.pivot;
                rt.sizeDelta = rf.sizeDelta;
            }
            foreach (Component c in original.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = clone;
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                }
                clone.m_components.Add(copy);
                map[c] = copy;
                originals.Add(c);
            }
            foreach (Transform child in from.m_children)
            {
                GameObject childClone = new GameObject(child.name, child is RectTransform, null);
                childClone.transform.m_parent = to;
                to.m_children.Add(childClone.transform);
                CloneInto(child.gameObject, childClone, map, originals);
            }
        }
    }
}
