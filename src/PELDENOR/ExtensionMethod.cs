using System;
using System.Linq;
using UnityEngine;

namespace PELDENOR
{
    public static class ExtensionMethod
    {
        /// <summary>
        /// The child of parent at path ("a/b"), each missing part made on the way; the last part is
        /// an instance of prefab when one is given.
        /// </summary>
        public static GameObject AddNewChild(GameObject parent, GameObject prefab, string path)
        {
            var current = parent.transform;
            var names = path.Split('/');
            for (var i = 0; i < names.Length; i++)
            {
                var child = current.Find(names[i]);
                if (child == null)
                {
                    var go = i == names.Length - 1 && prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject();
                    go.name = names[i];
                    go.transform.SetParent(current, false);
                    child = go.transform;
                }
                current = child;
            }
            return current.gameObject;
        }

        /// <summary>
        /// The component of that class name on go, added when missing; null when no class has that
        /// name.
        /// </summary>
        public static Component GetOrAddComponent(GameObject go, string className)
        {
            var type = typeof(ExtensionMethod).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
            if (type == null)
                return null;
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        public static RectTransform rectTransform(this Transform transform)
        {
            return transform.GetComponent<RectTransform>();
        }
    }
}
