/*
 * Helpers used by the console. Search finds a named object in a Transform hierarchy and Assert
 * throws on a failed condition; ConsoleWindow uses both to find its UI at start. CopyComponent
 * copies a component onto another object by reflection. Next steps an enum to its following value
 * with wraparound, which the console uses to cycle its layout and log filter.
 * MultiSortedDictionary groups values into a list per sorted key, which is how the console stores
 * log entries by type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ConsoleWindow
{
    public static class Util
    {
        /// <summary>
        /// Depth-first, checking the target before its children, so the first match in child order
        /// wins; returns null when nothing in the subtree has the name.
        /// </summary>
        public static Transform Search(Transform target, string name)
        {
            if (target.name == name)
                return target;
            foreach (Transform child in target)
            {
                Transform ret = Search(child, name);
                if (null != ret)
                    return ret;
            }
            return null;
        }
    
        /// <summary>
        /// Throws System.Exception carrying message.ToString() when the condition is false, or an
        /// Exception with no message when message is null.
        /// </summary>
        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                if (null != message)
                    throw new Exception(message.ToString());

                throw new Exception();
            }
        }

        /// <summary>
        /// Adds a new component of the original's runtime type to destination and copies its public
        /// fields by reflection; properties and non-public fields keep their defaults.
        /// </summary>
        public static Component CopyComponent(Component original, GameObject destination)
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            // Copied fields can be restricted with BindingFlags
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy;
        }

        /// <summary>
        /// Same copy as above, with the result cast back to T.
        /// </summary>
        public static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            // Copied fields can be restricted with BindingFlags
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy as T;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Returns the value after currentEnum in Enum.GetValues order, which is sorted by
        /// underlying value, and wraps to the first after the last; a non-enum struct comes back
        /// unchanged. Example: ScalingType.Bottom gives Full.
        /// </summary>
        public static EnumType Next<EnumType>(this EnumType currentEnum) where EnumType : struct
        {
            if (!typeof(EnumType).IsEnum)
                return currentEnum;

            EnumType[] arr = (EnumType[])Enum.GetValues(currentEnum.GetType());
            int j = (Array.IndexOf<EnumType>(arr, currentEnum) + 1);
            return j == arr.Length ? arr[0] : arr[j];
        }
    }

    /// <summary>
    /// Each key holds a List of values in insertion order, and keys enumerate in comparer order.
    /// Example: Add(Error,a), Add(Error,b), Add(Log,c) gives Count 2 and CountAll 3.
    /// </summary>
    public class MultiSortedDictionary<Key, Value>
    {
        private SortedDictionary<Key, List<Value>> m_dic;

        public MultiSortedDictionary()
        {
            m_dic = new SortedDictionary<Key, List<Value>>();
        }

        public MultiSortedDictionary(IComparer<Key> comparer)
        {
            m_dic = new SortedDictionary<Key, List<Value>>(comparer);
        }

        public void Add(Key key, Value value)
        {
            List<Value> list = null;
            if (m_dic.TryGetValue(key, out list))
            {
                list.Add(value);
            }
            else
            {
                list = new List<Value>();
                list.Add(value);
                m_dic.Add(key, list);
            }
        }

        /// <summary>
        /// Removes only the first equal value; an emptied list stays under its key, so Count does
        /// not change.
        /// </summary>
        public void Remove(Key key, Value value)
        {
            List<Value> list = null;
            if (m_dic.TryGetValue(key, out list))
            {
                list.Remove(value);
            }
        }

        public void Remove(Key key)
        {
            if (m_dic.ContainsKey(key))
            {
                m_dic.Remove(key);
            }
        }

        public void Clear()
        {
            m_dic.Clear();
        }

        public bool TryGetValue(Key key, out List<Value> list)
        {
            return m_dic.TryGetValue(key, out list);
        }

        public bool ContainsKey(Key key)
        {
            return m_dic.ContainsKey(key);
        }

        /// <summary>
        /// Reading a missing key inserts and returns a new empty list, so a lookup can raise Count.
        /// </summary>
        public List<Value> this[Key key]
        {
            get
            {
                List<Value> list = null;
                if (!m_dic.TryGetValue(key, out list))
                {
                    list = new List<Value>();
                    m_dic.Add(key, list);
                }
                return list;
            }
        }

        public IEnumerable<Key> keys
        {
            get
            {
                return m_dic.Keys;
            }
        }

        /// <summary>
        /// Returns the underlying struct enumerator, so foreach yields KeyValuePair&lt;Key,
        /// List&lt;Value&gt;&gt; in key order.
        /// </summary>
        public SortedDictionary<Key,List<Value>>.Enumerator GetEnumerator()
        {
            return m_dic.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return m_dic.Count;
            }
        }

        /// <summary>
        /// Adds up the list sizes of all keys; empty lists count as zero.
        /// </summary>
        public int CountAll
        {
            get
            {
                int count = 0;
                foreach (KeyValuePair<Key,List<Value>> pair in m_dic)
                {
                    if (pair.Value != null)
                    {
                        count += pair.Value.Count;
                    }
                }
                return count;
            }
        }
    }
}
