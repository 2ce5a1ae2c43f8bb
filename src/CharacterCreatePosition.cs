/*
 * Reads creator templates from a JSON text asset, registers one new character per template in the
 * user's character data and equips its first item set, then shows the characters in
 * m_listCharacter as a ring on the center, left, right and back anchor transforms.
 * SetSelectCharacter has to run first: it stores the selected tree index and places the center
 * character and its wrap-around neighbours, and LeftCharacter and RightCharacter return null until
 * a nonzero selection exists. Every turn goes through _SelectCharacter, which lays out four
 * characters, switches the selection to the incoming neighbour at once and starts _UpdateCharacter
 * to glide them one slot. m_bUpdate stays set for the length of that animation, and turns
 * requested in the meantime are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class CharacterCreatePosition : MonoBehaviour
{
    /// <summary>
    /// Anchor for the selected character; the other three anchors hold its left and right
    /// neighbours and the slot behind the ring that characters pass through while turning.
    /// </summary>
    [SerializeField]
    private Transform m_CenterTransform = null;
    [SerializeField]
    private Transform m_LeftTransform = null;
    [SerializeField]
    private Transform m_RightTransform = null;
    [SerializeField]
    private Transform m_BackTransform = null;

    [SerializeField]
    private GameObject m_lightDecalPrefab = null;

    /// <summary>
    /// True while _UpdateCharacter runs; _SelectCharacter returns without doing anything while it
    /// is set, so a turn cannot start on top of another.
    /// </summary>
    private bool            m_bUpdate = false;

    /// <summary>
    /// Tree index of the selected character, not a list position; LeftCharacter and RightCharacter
    /// treat 0 as nothing selected.
    /// </summary>
    private int             m_nSelectCharacter = 0;

    /// <summary>
    /// Filled by RefreshCharacter in file order and searched by GetCreatorData.
    /// </summary>
    private List<stCreatorData> m_listCreatorData = new List<stCreatorData>();

    private List<HaObject>  m_listCharacter = new List<HaObject>();
    /// <summary>
    /// Tree indices of the main characters the user already had, collected by RefreshCharacter.
    /// </summary>
    private List<int>       m_listGetCharacter = new List<int>();

    private HaObject        m_CenterHaObject = null;
    private HaObject        m_LeftHaObject = null;
    private HaObject        m_RightHaObject = null;
    /// <summary>
    /// Set only by _SelectCharacter: the character placed at the back anchor for the current turn.
    /// </summary>
    private HaObject        m_BackHaObject = null;

    /// <summary>
    /// Linear search for the character whose tree index equals the selection; null when none
    /// matches, for example before SetSelectCharacter has run.
    /// </summary>
    public CharacterInstanceData SELECT_CHARACTER
    {
        get
        {
            foreach (HaObject data in m_listCharacter)
            {
                if (data.TreeIndex == m_nSelectCharacter)
                    return data.InstanceData;
            }
            return null;
        }
    }
    
    void Awake()
    {

    }
    void OnDestroy()
    {
        if (m_listCharacter != null)
        {
            foreach(HaObject haObject in m_listCharacter)
            {
                // Unity's null test also matches objects already destroyed elsewhere, so those are
                // skipped.
                if (haObject == null)
                    continue;

                Destroy(haObject);
            }
            m_listCharacter.Clear();
        }
    }

    /// <summary>
    /// Each call appends to m_listCreatorData and m_listGetCharacter and adds new characters to the
    /// user's data, so calling it twice leaves two copies of each template entry.
    /// </summary>
    public void    RefreshCharacter()
    {
        JSONNode        rootJson = null;

        TextAsset characterAsset = DataLoader.Load<TextAsset>("Datas/Templates/MAIN_CREATOR");
        if (characterAsset != null)
        {
            rootJson = JSON.Parse(characterAsset.text);
        }

        // A missing asset leaves rootJson null and the method returns with nothing loaded.
        if (rootJson == null)
        {
            return;
        }

        JSONNode        creatorDataNode = rootJson["MAIN_CREATOR"];

        if (creatorDataNode == null)
        {
            return;
        }

        // Only an array under MAIN_CREATOR is read; any other node type skips the template loop,
        // but the steps after it still run.
        JSONArray creatorDataArray = creatorDataNode as JSONArray;

        if (creatorDataArray != null)
        {
            foreach (JSONNode node in creatorDataArray)
            {
                stCreatorData creatorData = new stCreatorData();

                creatorData.m_nTreeIndex = JSONDataStruct.GetDataInt(node, eCreatorProperty.TREE_INDEX);
                creatorData.m_Description = JSONDataStruct.GetDataString(node, eCreatorProperty.DESCRIPTION.ToString("F"));
                creatorData.m_DetailDescription = JSONDataStruct.GetDataString(node, eCreatorProperty.DETAIL_DESCRIPTION.ToString("F"));
                creatorData.m_Skill_1_Description = JSONDataStruct.GetDataString(node, eCreatorProperty.SKILL1_DESCRIPTION.ToString("F"));
                creatorData.m_Skill_2_Description = JSONDataStruct.GetDataString(node, eCreatorProperty.SKILL2_DESCRIPTION.ToString("F"));
                creatorData.m_GraphIcon = JSONDataStruct.GetDataString(node, eCreatorProperty.GRAPH.ToString("F"));
                creatorData.m_nNotMake = JSONDataStruct.GetDataInt(node, eCreatorProperty.NOT_MAKE.ToString("F"));

                List<string> listItemSet_1 = new List<string>();
                List<string> listItemSet_2 = new List<string>();

                // Item sets arrive as strings and are converted to item tree indices;
                // Convert.ToInt32 throws FormatException on a non-numeric entry, while a null
                // entry becomes 0.
                JSONDataStruct.GetDataArrayString(node, eCreatorProperty.ITEM_SET_1.ToString("F"), ref listItemSet_1);
                JSONDataStruct.GetDataArrayString(node, eCreatorProperty.ITEM_SET_2.ToString("F"), ref listItemSet_2);

                creatorData.m_listItemSet_1 = new List<int>();
                creatorData.m_listItemSet_2 = new List<int>();

                foreach (string skillIndex in listItemSet_1)
                {
                    int nSkillIndex = Convert.ToInt32(skillIndex);
                    creatorData.m_listItemSet_1.Add(nSkillIndex);
                }

                foreach (string skillIndex in listItemSet_2)
                {
                    int nSkillIndex = Convert.ToInt32(skillIndex);
                    creatorData.m_listItemSet_2.Add(nSkillIndex);
                }

                m_listCreatorData.Add(creatorData);
            }
        }

        // Records by tree index which main characters the user owns before any template characters
        // are added below.
        List<CharacterInstanceData> listMainCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList(true);

        if (listMainCharacter != null)
        {
            foreach (CharacterInstanceData characterData in listMainCharacter)
            {
                m_listGetCharacter.Add(characterData.TreeIndex);
            }
        }

        foreach (stCreatorData creatorData in m_listCreatorData)
        {
            // Registers a fresh character for the template under a newly generated ID; every item
            // in the first set is created and equipped on it, and the second set is only kept in
            // the template data.
            CharacterInstanceData characterData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), creatorData.m_nTreeIndex, 1, 0, 0);                        

            foreach (int nTreeIndex_Item in creatorData.m_listItemSet_1)
            {
                ItemInstanceInfo Item = BaseManager<ItemManager>.Instance.CreateItem(nTreeIndex_Item);
                List<ItemInstanceInfo> listEquipInfo = null;
                // The list returned through listEquipInfo is discarded.
                characterData.EquipItem(Item, out listEquipInfo);
            }
        }
    }

    /// <summary>
    /// Places the character whose tree index is nTreeIndex at the center, its list predecessor on
    /// the left and its successor on the right, wrapping at both ends: with five characters and a
    /// match at position 0, the left slot takes position 4 and the right slot position 1. The back
    /// slot is not touched, and the selected character's data is returned.
    /// </summary>
    public CharacterInstanceData SetSelectCharacter(int nTreeIndex)
    {
        m_nSelectCharacter = 0;

        m_nSelectCharacter = nTreeIndex;

        CharacterInstanceData selectCharacter = null;
        int index = 0;
        foreach (HaObject chaaracter in m_listCharacter)
        {
            if (chaaracter.TreeIndex == m_nSelectCharacter)
            {
                selectCharacter = chaaracter.InstanceData;
                break;
            }

            ++index;
        }

        m_CenterHaObject = m_listCharacter[index];
        if (index > 0)
        {
            m_LeftHaObject = m_listCharacter[index - 1];
        }
        else
        {
            m_LeftHaObject = m_listCharacter[m_listCharacter.Count - 1];
        }
        if (index < m_listCharacter.Count - 1)
        {
            m_RightHaObject = m_listCharacter[index + 1];
        }
        else
        {
            m_RightHaObject = m_listCharacter[0];
        }

        m_CenterHaObject.SelfTransform.position = m_CenterTransform.position;
        m_CenterHaObject.SelfTransform.rotation = m_CenterTransform.rotation;
        m_LeftHaObject.SelfTransform.position = m_LeftTransform.position;
        m_LeftHaObject.SelfTransform.rotation = m_LeftTransform.rotation;
        m_RightHaObject.SelfTransform.position = m_RightTransform.position;
        m_RightHaObject.SelfTransform.rotation = m_RightTransform.rotation;

        m_CenterHaObject.SelfObject.SetActive(true);
        m_LeftHaObject.SelfObject.SetActive(true);
        m_RightHaObject.SelfObject.SetActive(true);

        return selectCharacter;

    }

    /// <summary>
    /// Turns the ring so the right neighbour (next list position, wrapping to 0) becomes the
    /// selection and the current one moves to the left slot; returns the new selection's data, or
    /// null for an empty list or no selection yet.
    /// </summary>
    public CharacterInstanceData LeftCharacter()
    {
        if (m_listCharacter.Count == 0)
            return null;

        if (m_nSelectCharacter == 0)
            return null;

        int index = 0;
        foreach (HaObject chaaracter in m_listCharacter)
        {
            if (chaaracter.TreeIndex == m_nSelectCharacter)
                break;

            ++index;
        }

        int nextIndex = -1;
        if (index < (m_listCharacter.Count - 1))
        {
            nextIndex = index + 1;
        }
        else
        {
            nextIndex = 0;
        }

        // If an animation is still running, _SelectCharacter ignores the request and the loop
        // below returns the unchanged selection.
        _SelectCharacter(index, nextIndex, 0);

        foreach (HaObject chaaracter in m_listCharacter)
        {
            if (chaaracter.TreeIndex == m_nSelectCharacter)
                return chaaracter.InstanceData;
        }

        return null;
    }

    /// <summary>
    /// Mirror of LeftCharacter: the left neighbour (previous position, wrapping to the last)
    /// becomes the selection and the current one moves to the right slot.
    /// </summary>
    public CharacterInstanceData RightCharacter()
    {
        if (m_listCharacter.Count == 0)
            return null;

        if (m_nSelectCharacter == 0)
            return null;

        int index = 0;
        foreach (HaObject chaaracter in m_listCharacter)
        {
            if (chaaracter.TreeIndex == m_nSelectCharacter)
                break;

            ++index;
        }

        int nextIndex = -1;

        if (index > 0)
        {
            nextIndex = index - 1;
        }
        else
        {
            nextIndex = m_listCharacter.Count - 1;
        }

        _SelectCharacter(index, nextIndex, 1);

        foreach (HaObject chaaracter in m_listCharacter)
        {
            if (chaaracter.TreeIndex == m_nSelectCharacter)
                return chaaracter.InstanceData;
        }

        return null;
    }

    /// <summary>
    /// Lays out center, left and right around nCurrentIndex, picks the back character, switches the
    /// selection to nNextIndex and starts the glide; the direction values match the calls from
    /// LeftCharacter and RightCharacter.
    /// </summary>
    private void _SelectCharacter(int nCurrentIndex, int nNextIndex, int nDirection)
    {
        if (m_bUpdate)
            return;

        // 0 => LEFT
        // 1 => RIGHT

        m_CenterHaObject = m_listCharacter[nCurrentIndex];

        if (nCurrentIndex > 0)
        {
            m_LeftHaObject = m_listCharacter[nCurrentIndex - 1];
        }
        else
        {
            m_LeftHaObject = m_listCharacter[m_listCharacter.Count - 1];
        }
        if (nCurrentIndex < m_listCharacter.Count - 1)
        {
            m_RightHaObject = m_listCharacter[nCurrentIndex + 1];
        }
        else
        {
            m_RightHaObject = m_listCharacter[0];
        }

        // Turning left, the back slot takes the character after the right neighbour, position
        // current+2 wrapped, which comes round to become the new right. With five characters and
        // current 3 the right neighbour is 4, so back is 0; with current 4 the right index is 5,
        // so back is 1.
        if (nDirection == 0)
        {
            int nRightIndex = nCurrentIndex + 1;

            if (nRightIndex == m_listCharacter.Count - 1)
            {
                m_BackHaObject = m_listCharacter[0];
            }
            else if (nRightIndex == m_listCharacter.Count)
            {
                m_BackHaObject = m_listCharacter[1];
            }
            else
            {
                m_BackHaObject = m_listCharacter[nRightIndex + 1];
            }
        }
        else
        {
            // Turning right, the back slot takes the character before the left neighbour, position
            // current-2 wrapped: with five characters and current 1 the left index is 0 and back
            // is 4; with current 0 it is -1 and back is 3.
            int nLeftIndex = nCurrentIndex - 1;

            if (nLeftIndex == 0)
            {
                m_BackHaObject = m_listCharacter[m_listCharacter.Count - 1];
            }
            else if (nLeftIndex == -1)
            {
                m_BackHaObject = m_listCharacter[m_listCharacter.Count - 2];
            }
            else
            {
                m_BackHaObject = m_listCharacter[nLeftIndex - 1];
            }
        }


        m_CenterHaObject.SelfTransform.position = m_CenterTransform.position;
        m_CenterHaObject.SelfTransform.rotation = m_CenterTransform.rotation;
        m_LeftHaObject.SelfTransform.position = m_LeftTransform.position;
        m_LeftHaObject.SelfTransform.rotation = m_LeftTransform.rotation;
        m_RightHaObject.SelfTransform.position = m_RightTransform.position;
        m_RightHaObject.SelfTransform.rotation = m_RightTransform.rotation;
        m_BackHaObject.SelfTransform.position = m_BackTransform.position;
        m_BackHaObject.SelfTransform.rotation = m_BackTransform.rotation;

        m_CenterHaObject.SelfObject.SetActive(true);
        m_LeftHaObject.SelfObject.SetActive(true);
        m_RightHaObject.SelfObject.SetActive(true);
        m_BackHaObject.SelfObject.SetActive(true);

        // The selection changes before the animation starts, so the caller's lookup right after
        // this call already finds the incoming character.
        m_nSelectCharacter = m_listCharacter[nNextIndex].TreeIndex;

        m_bUpdate = true;
        StartCoroutine(_UpdateCharacter(nDirection));
    }

    /// <summary>
    /// Glides the four characters one slot in the given direction for about 0.5 seconds of smoothed
    /// frame time. Each frame slerps from the current pose toward the target with t equal to the
    /// elapsed time, so early frames move little and later ones close most of the remaining gap;
    /// the loop ends on time and leaves each pose where the last slerp put it.
    /// </summary>
    private IEnumerator _UpdateCharacter(int nDirection)
    {
        float fLimitTime = 0.5f;
        float fElapsedTime = 0f;
        float fTime = 0.0f;
        while (true)
        {
            fTime = fElapsedTime;

            if (nDirection == 0)
            {
                // Turning left: center goes to left, left goes behind, right comes to center and
                // the back character comes round to the right.
                m_CenterHaObject.SelfTransform.position = Vector3.Slerp(m_CenterHaObject.SelfTransform.position, m_LeftTransform.position, fTime);
                m_CenterHaObject.SelfTransform.rotation = Quaternion.Slerp(m_CenterHaObject.SelfTransform.rotation, m_LeftTransform.rotation, fTime);

                m_LeftHaObject.SelfTransform.position = Vector3.Slerp(m_LeftHaObject.SelfTransform.position, m_BackTransform.position, fTime);
                m_LeftHaObject.SelfTransform.rotation = Quaternion.Slerp(m_LeftHaObject.SelfTransform.rotation, m_BackTransform.rotation, fTime);

                m_RightHaObject.SelfTransform.position = Vector3.Slerp(m_RightHaObject.SelfTransform.position, m_CenterTransform.position, fTime);
                m_RightHaObject.SelfTransform.rotation = Quaternion.Slerp(m_RightHaObject.SelfTransform.rotation, m_CenterTransform.rotation, fTime);

                m_BackHaObject.SelfTransform.position = Vector3.Slerp(m_BackHaObject.SelfTransform.position, m_RightTransform.position, fTime);
                m_BackHaObject.SelfTransform.rotation = Quaternion.Slerp(m_BackHaObject.SelfTransform.rotation, m_RightTransform.rotation, fTime);

                
            }
            else
            {
                // Turning right: the same rotation in reverse, with the right character going
                // behind and the back one coming round to the left.
                m_CenterHaObject.SelfTransform.position = Vector3.Slerp(m_CenterHaObject.SelfTransform.position, m_RightTransform.position, fTime);
                m_CenterHaObject.SelfTransform.rotation = Quaternion.Slerp(m_CenterHaObject.SelfTransform.rotation, m_RightTransform.rotation, fTime);

                m_LeftHaObject.SelfTransform.position = Vector3.Slerp(m_LeftHaObject.SelfTransform.position, m_CenterTransform.position, fTime);
                m_LeftHaObject.SelfTransform.rotation = Quaternion.Slerp(m_LeftHaObject.SelfTransform.rotation, m_CenterTransform.rotation, fTime);

                m_RightHaObject.SelfTransform.position = Vector3.Slerp(m_RightHaObject.SelfTransform.position, m_BackTransform.position, fTime);
                m_RightHaObject.SelfTransform.rotation = Quaternion.Slerp(m_RightHaObject.SelfTransform.rotation, m_BackTransform.rotation, fTime);

                m_BackHaObject.SelfTransform.position = Vector3.Slerp(m_BackHaObject.SelfTransform.position, m_LeftTransform.position, fTime);
                m_BackHaObject.SelfTransform.rotation = Quaternion.Slerp(m_BackHaObject.SelfTransform.rotation, m_LeftTransform.rotation, fTime);
            }


            fElapsedTime += Time.smoothDeltaTime;

            // At 60 frames per second smoothDeltaTime is about 0.0167, so the loop runs about 31
            // frames before elapsed time passes 0.5.
            if (fLimitTime < fElapsedTime)
            {
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        // The character that moved to the back anchor is hidden: the old left when turning left,
        // the old right when turning right.
        if (nDirection == 0)
        {
            m_LeftHaObject.SelfObject.SetActive(false);
        }
        else 
        {
            m_RightHaObject.SelfObject.SetActive(false);
        }

        // Clearing the flag last means the next turn can start only after the hiding above.
        m_bUpdate = false;
        yield break;
    }

    /// <summary>
    /// Returns the last template whose tree index matches, because the loop does not stop at the
    /// first hit, or a newly constructed stCreatorData when none does.
    /// </summary>
    public stCreatorData GetCreatorData(int nTreeIndex)
    {
        stCreatorData characterData = new stCreatorData();

        foreach (stCreatorData character in m_listCreatorData)
        {
            if (character.m_nTreeIndex == nTreeIndex)
                characterData = character;
        }

        return characterData;
    }

}
