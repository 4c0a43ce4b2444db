// Stand-in for Malee ReorderableList's ReorderableArray and [Reorderable]: a plain list; the attribute only marks a field for the inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : PropertyAttribute
    {
        public ReorderableAttribute() { }
    }

    // The host fills it with Add.
    [Serializable]
    public class ReorderableArray<T> : IEnumerable<T>
    {
        [SerializeField] protected List<T> items = new List<T>();

        public T this[int index] { get => items[index]; set => items[index] = value; }
        public int Count => items.Count;
        public int Length => items.Count;

        public void Add(T item) => items.Add(item);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
