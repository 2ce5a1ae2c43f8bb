using System;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 테이블 계열의 데이터 클래스들은 우선 BaseData 를 상속한다.
/// base.Parse(string jsonData) 함수는 기본적으로 JSON 데이터를 처리하므로 override 해서 처리할 것!
/// </summary>
[Serializable] 
public class BaseData
{
    [UnityEngine.SerializeField]
    protected string m_UUID = string.Empty;      // UUID

    [NonSerialized] 
    protected bool m_bFreshData;
    
    // GUID 등의 데이터를 별도로 관리하고 싶다면 BaseData 를 상속하여 만들어진 개별 데이터 파일에서 따로 관리하도록 하자.

    public BaseData()
    {
        // Every new instance gets a fresh ID. Records loaded from data should overwrite it through
        // UUID.
        m_UUID = HavanaGlobal.GenerateID();
    }

    // UUID 만 별도로 관리하는 경우가 있으므로 설정해서 사용해준다.
    public virtual string UUID
    {
        get { return m_UUID; }
        set { m_UUID = value; }
    }

    public bool FreshData
    {
        get { return m_bFreshData; }
        set { m_bFreshData = value; }
    }

    public virtual void ClearData()
    {
    }

    public override string ToString()
    {
        return string.Empty;
    }

    public virtual JSONObject ToDictionary()
    {
        return null;
    }

    public virtual bool Parse(string jsonData)
    {
        // Input that is invalid or not a JSON object becomes null, so overrides of
        // Parse(JSONObject) must handle null.
        JSONObject jsonObject = (JSON.Parse(jsonData) as JSONObject);

        bool retValue = Parse(jsonObject);

        // The object is disposed after parsing, so an override should not hold on to dicData after
        // returning.
        if (null != jsonObject)
            jsonObject.Dispose();

        return retValue;
    }

    public virtual bool Parse(JSONObject dicData)
    {
        return false;
    }
}
