// Stand-in for SPStudios' SerializableDictionary (SPStudios.SerializableDictionary): a dictionary
// that the editor can show, and the attribute that names its key and value columns there.
using System;
using System.Collections.Generic;

namespace SPStudios.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class InspectionaryAttribute : Attribute
    {
        public InspectionaryAttribute(string keyName, string valueName) { }
    }
}
