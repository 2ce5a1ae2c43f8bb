/*
 * Turns a MiniJSON object tree into a typed instance. DeserializeData creates a T and calls
 * Deserialize, which walks each key and sends list values to DeserializeList, nested objects to
 * DeserializeDictionary and everything else to DeserializeValue. The base list and object hooks do
 * nothing, so a subclass overrides them for the keys it wants. Scalar keys are matched to a
 * property of the same name by reflection, ignoring case.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Runtime;


/// <summary>
/// The self-referencing constraint lets the static DeserializeData create and return the concrete
/// subclass rather than the base type.
/// </summary>
public class JSonDeserializableObject<T> where T : JSonDeserializableObject<T>, new()
{
    public JSonDeserializableObject() { }

    public static T DeserializeData(Dictionary<string, object> dataDic)
    {
        // A null dictionary yields a null object, which the list-building subclasses use to skip
        // bad elements.
        if (dataDic == null) { return null; }

        T retObj = new T();

        retObj.Deserialize(dataDic);

        return retObj;
    }

    public bool Deserialize(string jsonData)
    {
        // JSON whose top level is not an object becomes null through the cast, so this returns
        // false.
        return Deserialize(MiniJSON.Json.Deserialize(jsonData) as Dictionary<string, object>);
    }

    public bool Deserialize(Dictionary<string, object> jsonDic)
    {
        // True only means the input was an object; a key that matched nothing or failed to set
        // still counts as success.
        if (jsonDic == null) { return false; }

        foreach (KeyValuePair<string, object> kv in jsonDic)
        {
            if (kv.Value is List<object>)
            {
                DeserializeList(kv.Key, kv.Value as List<object>);
            }
            else if (kv.Value is Dictionary<string, object>)
            {
                DeserializeDictionary(kv.Key, kv.Value as Dictionary<string, object>);
            }
            else
            {
                DeserializeValue(kv.Key, kv.Value);
            }
        }

        return true;
    }

    protected virtual void DeserializeList(string key, List<object> valueList) { }
    protected virtual void DeserializeDictionary(string key, Dictionary<string, object> valueDic) { }

    protected virtual void DeserializeValue(string key, object value)
    {
        // Any failure, such as a type mismatch or a property with no setter, is swallowed, so that
        // key is skipped and the loop goes on.
        try
        {
            // NonPublic and IgnoreCase let a key such as "PlayerId" reach the playerId property.
            PropertyInfo propertyInfo = this.GetType().GetProperty(key, BindingFlags.SetProperty | BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            if (propertyInfo != null)
            {
                // Only int and float targets are converted. Any other property gets the raw value,
                // which works when the types already match, such as a string key into a string
                // property.
                if (typeof(int) == propertyInfo.PropertyType)
                {
                    propertyInfo.SetValue(this, Convert.ToInt32(value), null);
                }
                else if (typeof(float) == propertyInfo.PropertyType)
                {
                    propertyInfo.SetValue(this, Convert.ToSingle(value), null);
                }
                else
                {
                    propertyInfo.SetValue(this, value, null);
                }
            }
        }
        catch (Exception) { }

        return;
    }
}
