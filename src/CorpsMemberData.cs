using System;
using UnityEngine;

/// <summary>
/// 분대원 데이터 클래스
/// </summary>
[System.Serializable]
public class CorpsMemberData : BaseData
{
    /// <summary>
    /// The slot array has a fixed length. An empty slot holds either null (a new array) or
    /// string.Empty (after a removal).
    /// </summary>
    [SerializeField]
    private string[] m_arrMembers = new string[HavanaGlobal.CORPS_MEMBER_MAX_COUNT];
    [SerializeField]
    string                  m_MainUUID;             // 분대원의 고유값
    

    // Modifier
    [NonSerialized]
    private bool                    m_bModifier = false;
    ///////////////////////////////////////////////////////////////////////
    //
    // constructor
    //
    /// <summary>
    /// 생성자
    /// </summary>
    public CorpsMemberData()
    {

    }    
    /// <summary>
    /// After this call the array is null. AddCorpsMember allocates a new one, and the other members
    /// treat null as having no members.
    /// </summary>
    public override void ClearData()
    {
        if (null != m_arrMembers)
        {
            m_arrMembers = null;
        }
    }
    ///////////////////////////////////////////////////////////////////////
    //
    // public funcion
    //
    /// <summary>
    /// 멤버 수정 여부
    /// </summary>
    public bool MODIFIER
    {
        get { return m_bModifier; }
        set { m_bModifier = value; }
    }

    ///////////////////////////////////////////////////////////////////////
    //
    // public funcion
    //

    /// <summary>
    /// 분대원 메인유저 UUID
    /// </summary>
    public string MAIN_UUID
    {
        get { return m_MainUUID; }
        set { m_MainUUID = value; }
    }    

    /// <summary>
    /// 분대원 추가
    /// </summary>
    /// <param name="subUUID">추가할 분대원 UUID</param>
    /// <param name="nIndex">분대원 postion</param>
    /// <returns></returns>
    public bool AddCorpsMember( string subUUID, int nIndex = -1)
    {
        // 배열이 생성되지 않았다면 생성한다
        if (null == m_arrMembers)
        {
            m_arrMembers = new string[HavanaGlobal.CORPS_MEMBER_MAX_COUNT];
        }

        // 중복검사
        if (IsCorpsMember(subUUID) == true)
        {
            return false;
        }

        // 인덱스값이 설정 안되 있거나 나머지 경우.
        // 만약 인덱스가 배열의 길이를 벗어났다면, 빈 인덱스를 찾아서 거절되지 않도록 한다
        if (nIndex < 0 || m_arrMembers.Length <= nIndex)
        {
            for (int i = 0; i < m_arrMembers.Length; ++i)
            {
                if (string.IsNullOrEmpty(m_arrMembers[i]))
                {
                    m_arrMembers[i] = subUUID;
                    break;
                }
            }

            // 빈 슬롯이 없어서 추가되지 않았다
            if (Array.IndexOf(m_arrMembers, subUUID) < 0)
            {
                return false;
            }
        }
        else
        {
            // An explicit index overwrites whatever member is in that slot, without checking.
            m_arrMembers[nIndex] = subUUID;
        }

        // 수정되었다
        MODIFIER = true;
        return true;
    }

    /// <summary>
    /// 분대원 제거
    /// </summary>
    /// <param name="subUUID">제거 할 분대원 UUID</param>
    public void RemoveCorpsMember(string subUUID)
    {        
        // 배열이 생성되지 않았다면 종료한다
        if (null == m_arrMembers)
        {
            return;
        }

        // 배열의 순회하며 정한 UUID를 찾아서 삭제한다
        for (int i = 0; i < m_arrMembers.Length; ++i)
        {
            // Only the first match is cleared. MODIFIER is set even when no slot matched.
            if (m_arrMembers[i] == subUUID)
            {
                m_arrMembers[i] = string.Empty;
                break;
            }
        }

        // 수정되었다
        MODIFIER = true;
    }

    /// <summary>
    /// 분대원 제거
    /// </summary>
    /// <param name="nIndex">제거 할 분대원 Index</param>
    public void RemoveCorpsMemeber(int nIndex)
    {
        // 배열이 생성되지 않았다면 종료한다
        if(null == m_arrMembers)
        {
            return;
        }

        // 배열의 순회하며 정한 인덱스를 찾아서 삭제한다
        for(int i = 0; i < m_arrMembers.Length; ++i)
        {
            // An out-of-range index matches no slot and changes nothing, but MODIFIER is still
            // set.
            if(i == nIndex)
            {
                m_arrMembers[i] = string.Empty;
                break;
            }
        }

        // 수정되었다
        MODIFIER = true;
    }

    /// <summary>
    /// 해당 UUID가 분대원인지 여부
    /// </summary>
    /// <param name="subUUID"></param>
    /// <returns></returns>
    public bool IsCorpsMember(string subUUID)
    {
        if (string.IsNullOrEmpty(subUUID))
        {
            return false;
        }

        // 배열이 생성되지 않았다면 실패
        if (null == m_arrMembers)
        {
            return false;
        }

        // 배열의 순회하며 정한 UUID를 찾아서 찾으면 true, 못찾으면 false
        foreach(var member in m_arrMembers)
        {
            if(member == subUUID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 모든 분대원 UUID
    /// </summary>
    /// <returns></returns>
    public string[] GetCorpsMembers()
    {
        // This returns the internal array, not a copy, so writes by the caller change the members
        // without setting MODIFIER. It can also return null after ClearData.
        return m_arrMembers;
    }

    /// <summary>
    /// 해당하는 분대원 UUID
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public string GetCorpsMember(int nIndex)
    {
        // Negative indexes other than -1 reach the array access and throw.
        if (null == m_arrMembers || m_arrMembers.Length <= nIndex || nIndex == -1)
        {
            return string.Empty;
        }

        return m_arrMembers[nIndex];
    }

    /// <summary>
    /// 해당 분대원 UUID의 인덱스 값
    /// 분대원이 아닐경우 -1 반환
    /// </summary>
    /// <param name="memberUUID"></param>
    /// <returns></returns>
    public int GetCorpsMemberIndex(string memberUUID)
    {
        // 배열이 생성되지 않았다면 -1 반환
        if (null == m_arrMembers)
        {
            return -1;
        }

        // 배열 순회하며 정해진 UUID를 찾아서 인덱스 값 리턴
        for (int i = 0; i < m_arrMembers.Length; ++i)
        {
            if (m_arrMembers[i] == memberUUID)
            {
                return i;
            }
        }

        // 못찾았다
        return -1;
    }

    public void ClearCorpsMember()
    {
        // 배열이 생성되지 않았다면 종료한다
        if (null == m_arrMembers)
        {
            return;
        }

        for (int i = 0; i < m_arrMembers.Length; ++i)
        {
            m_arrMembers[i] = string.Empty;
        }

        MODIFIER = true;
    }
}
