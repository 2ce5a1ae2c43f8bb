/*
 * Holds a monster grade's string properties keyed by property type, plus the key it was built
 * under. The constructor reads only GRADE_IMAGE from the JSON node. Reading a missing property
 * returns an empty string, and setting an existing one overwrites it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterGradeInfo
{
    public string CLASS_INDEX = string.Empty;
    private Dictionary<eMonsterGradeInfoPropertyType, string> m_dic_Property = new Dictionary<eMonsterGradeInfoPropertyType, string>();

    public MonsterGradeInfo(SimpleJSON.JSONNode jNode, string _key)
    {
        CLASS_INDEX = _key;
        SetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE, JSONDataStruct.GetDataString(jNode, eMonsterGradeInfoPropertyType.GRADE_IMAGE));
    }

    #region 정보 Set, Get
    public string GetPropertyString(eMonsterGradeInfoPropertyType _key)
    {
        string _value = string.Empty;
        if(false == m_dic_Property.TryGetValue(_key, out _value))
            return string.Empty;

        return _value;
    }

    /// <summary>
    /// Recreates the dictionary if it is null, then adds the key or replaces its value, so
    /// duplicate keys never throw.
    /// </summary>
    public void SetPropertyString(eMonsterGradeInfoPropertyType _key, string _value)
    {
        if(m_dic_Property == null)
            m_dic_Property = new Dictionary<eMonsterGradeInfoPropertyType, string>();

        if(m_dic_Property.ContainsKey(_key))
            m_dic_Property[_key] = _value;
        else
            m_dic_Property.Add(_key, _value);
    }
    #endregion
}
