/*
 * Holds prefab tables assigned in the inspector. Default board prefabs are indexed by eBoardType
 * value, factor and factor-remove prefabs are indexed by integer, and three lists map a state
 * number to a prefab for labels, icons and resist labels. Awake copies the three lists into
 * dictionaries. Get_State_Prefab and Set_State_Prefab use those dictionaries, while
 * Get_Serialized_Prefab and Set_Serialized_Prefab scan and edit the lists directly. After Awake
 * the two sets are separate, so a change made through one pair is not seen by the other.
 * BoardManager instantiates this component and reads GetDefaultBoard when it creates pools.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardManagerDataSet : MonoBehaviour
{
    /// <summary>
    /// One entry of a state list: nState is the lookup key, and _inputObject is the prefab returned
    /// for it.
    /// </summary>
    [System.Serializable]
    public class stInputObjectType
    {
        public string			typeName;
        public int				nState;
        public GameObject		_inputObject;
    }

    /// <summary>
    /// Indexed by the integer value of eBoardType. A null entry means that type gets no pool in
    /// BoardManager.
    /// </summary>
    [SerializeField]
    public GameObject[] m_arrDefaultBoard		= null;				
    [SerializeField]
    public GameObject[] m_arrFactorBoard		= null;				
    [SerializeField]
    public GameObject[] m_arrFactorRemoveBoard	= null;				

    /// <summary>
    /// These lists are edited in the inspector or through Set_Serialized_Prefab. Awake copies them
    /// into the dictionaries below.
    /// </summary>
    public List<stInputObjectType> Serialize_List_StateLabel		= new List<stInputObjectType>();		
    public List<stInputObjectType> Serialize_List_StateIcon		= new List<stInputObjectType>();		
    public List<stInputObjectType> Serialize_List_StateResistLabel = new List<stInputObjectType>();	

    /// <summary>
    /// Built in Awake, keyed by nState, and used by Get_State_Prefab and Set_State_Prefab.
    /// </summary>
    Dictionary<int, GameObject> m_dic_StateLabelPrefab			= new Dictionary<int, GameObject>();	
    Dictionary<int, GameObject> m_dic_StateIconPrefab			= new Dictionary<int, GameObject>();	
    Dictionary<int, GameObject> m_dic_StateResistLabelPrefab	= new Dictionary<int, GameObject>();	

    /// <summary>
    /// Null lists are first replaced by empty ones. The list is scanned in order and the first
    /// entry with a matching state wins; a match returns true even when its prefab is null. An
    /// unknown dataType, or no match, gives null and false.
    /// </summary>
    public bool Get_Serialized_Prefab(int _nState, eBoardCustomDataSetType dataType, out GameObject _out)
    {
        if (Serialize_List_StateLabel == null)
        {
            Serialize_List_StateLabel = new List<stInputObjectType>();
        }
        if (Serialize_List_StateIcon == null)
        {
            Serialize_List_StateIcon = new List<stInputObjectType>();
        }
        if (Serialize_List_StateResistLabel == null)
        {
            Serialize_List_StateResistLabel = new List<stInputObjectType>();
        }

        List<stInputObjectType> template = null;

        if (dataType == eBoardCustomDataSetType.LABEL)
        {
            template = Serialize_List_StateLabel;
        }
        else if (dataType == eBoardCustomDataSetType.ICON)
        {
            template = Serialize_List_StateIcon;
        }
        else if(dataType == eBoardCustomDataSetType.RESIST)
        {
            template	= Serialize_List_StateResistLabel;
        }
        else
        {
            _out = null;
            return false;
        }

        for (int i=0;i< template.Count;i++)
        {
            if (template[i].nState == _nState)
            {
                _out = template[i]._inputObject;

                if (_out != null)
                    return true;
                else
                    return true;
            }
        }

        _out = null;
        return false;
    }

    /// <summary>
    /// Updates the prefab of the first entry with a matching state, or appends a new entry. An
    /// unknown dataType changes nothing. The dictionaries used by Get_State_Prefab are not updated.
    /// </summary>
    public void Set_Serialized_Prefab(int _nState, eBoardCustomDataSetType dataType, GameObject _in)
    {
        if (Serialize_List_StateLabel == null)
        {
            Serialize_List_StateLabel = new List<stInputObjectType>();
        }
        if (Serialize_List_StateIcon == null)
        {
            Serialize_List_StateIcon = new List<stInputObjectType>();
        }
        if (Serialize_List_StateResistLabel == null)
        {
            Serialize_List_StateResistLabel = new List<stInputObjectType>();
        }
        List<stInputObjectType> template = null;

        if (dataType == eBoardCustomDataSetType.LABEL)
        {
            template = Serialize_List_StateLabel;
        }
        else if(dataType == eBoardCustomDataSetType.ICON)
        {
            template	= Serialize_List_StateIcon;
        }
        else if (dataType == eBoardCustomDataSetType.RESIST)
        {
            template = Serialize_List_StateResistLabel;
        }
        else
        {
            return;
        }

        for (int i = 0; i < template.Count; i++)
        {
            if (template[i].nState == _nState)
            {
                template[i]._inputObject = _in;
                return;
            }
        }

        stInputObjectType tempData	= new stInputObjectType();
        tempData.nState				= _nState;
        tempData._inputObject		= _in;

        template.Add(tempData);
    }

    /// <summary>
    /// Rebuilds each dictionary from its list. Dictionary.Add throws on a repeated nState, so each
    /// state can appear only once in each list.
    /// </summary>
    public void Awake()
    {
        if (Serialize_List_StateLabel != null)
        {
            m_dic_StateLabelPrefab.Clear();
            foreach (var data in Serialize_List_StateLabel)
            {
                m_dic_StateLabelPrefab.Add(data.nState, data._inputObject);
            }
        }
        
        if (Serialize_List_StateIcon != null)
        {
            m_dic_StateIconPrefab.Clear();
            foreach (var data in Serialize_List_StateIcon)
            {
                m_dic_StateIconPrefab.Add(data.nState, data._inputObject);
            }
        }

        if (Serialize_List_StateResistLabel != null)
        {
            m_dic_StateResistLabelPrefab.Clear();
            foreach (var temp in Serialize_List_StateResistLabel)
            {
                m_dic_StateResistLabelPrefab.Add(temp.nState, temp._inputObject);
            }
        }
    }

    /// <summary>
    /// A dictionary lookup. An unknown dataType gives null and false.
    /// </summary>
    public bool Get_State_Prefab(int nState, eBoardCustomDataSetType dataType, out GameObject _out)
    {
        if (dataType == eBoardCustomDataSetType.LABEL)
            return m_dic_StateLabelPrefab.TryGetValue(nState, out _out);
        else if (dataType == eBoardCustomDataSetType.ICON)
            return m_dic_StateIconPrefab.TryGetValue(nState, out _out);
        else if (dataType == eBoardCustomDataSetType.RESIST)
            return m_dic_StateResistLabelPrefab.TryGetValue(nState, out _out);
        _out = null;
        return false;
    }

    /// <summary>
    /// Overwrites or adds the prefab for the state and returns what is now stored, which is always
    /// _in. An unknown dataType stores nothing and returns null.
    /// </summary>
    public GameObject Set_State_Prefab(int nState, eBoardCustomDataSetType dataType, GameObject _in)
    {
        if (dataType == eBoardCustomDataSetType.LABEL)
        {
            if (m_dic_StateLabelPrefab.ContainsKey(nState))
            {
                GameObject value = _in;
                m_dic_StateLabelPrefab[nState] = value;
                return value;
            }
            m_dic_StateLabelPrefab.Add(nState, _in);
            return m_dic_StateLabelPrefab[nState];
        }
        else if (dataType == eBoardCustomDataSetType.ICON)
        {
            if (m_dic_StateIconPrefab.ContainsKey(nState))
            {
                GameObject value = _in;
                m_dic_StateIconPrefab[nState] = value;
                return value;
            }
            m_dic_StateIconPrefab.Add(nState, _in);
            return m_dic_StateIconPrefab[nState];
        }
        else if (dataType == eBoardCustomDataSetType.RESIST)
        {
            if (m_dic_StateResistLabelPrefab.ContainsKey(nState))
            {
                GameObject value = _in;
                m_dic_StateResistLabelPrefab[nState] = value;
                return value;
            }
            else
                m_dic_StateResistLabelPrefab.Add(nState, _in);
            return m_dic_StateResistLabelPrefab[nState];
        }
        return null;
    }

    /// <summary>
    /// Returns null when the array is missing or too short. With 15 entries, a type whose value is
    /// 15 gives null.
    /// </summary>
    public GameObject GetDefaultBoard(eBoardType boardType)
    {
        if (m_arrDefaultBoard == null || m_arrDefaultBoard.Length <= (int)boardType)
        {
            return null;
        }
        return m_arrDefaultBoard[(int)boardType];
    }

    /// <summary>
    /// Uses the status type's integer value as the index.
    /// </summary>
    public GameObject GetFactorBoardData(eGrowStatusType statusType)
    {
        int nIndex = (int)statusType;
        return GetFactorBoardData(nIndex);
    }

    /// <summary>
    /// Returns null when the array is missing or nIndex is past its end.
    /// </summary>
    public GameObject GetFactorBoardData(int nIndex)
    {
        GameObject boardData = null;
        if (m_arrFactorBoard != null && m_arrFactorBoard.Length > nIndex)
        {
            boardData = m_arrFactorBoard[nIndex];
        }

        return boardData;
    }

    /// <summary>
    /// Same lookup as above, against the removal table.
    /// </summary>
    public GameObject GetFactorMinusBoardData(int nIndex)
    {
        GameObject boardData = null;
        if (m_arrFactorRemoveBoard != null && m_arrFactorRemoveBoard.Length > nIndex)
        {
            boardData = m_arrFactorRemoveBoard[nIndex];
        }

        return boardData;
    }
}
