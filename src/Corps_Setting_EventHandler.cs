/*
 * Shows the icons of the main character and four sub slots on a corps setup screen. Callers set
 * the main UUID with SetMainCharacter, and fill or empty slots with SetBatchCharacter and
 * RemoveBatchCharacter. Every frame, Update looks up each UUID in the player's character instances
 * and writes the matching icon. A UUID with no instance data draws nothing new.
 */
using UnityEngine;
using System.Collections.Generic;

public class Corps_Setting_EventHandler : MonoBehaviour {

    [SerializeField]
    private UISprite   m_MainCharacterSprite = null;
    [SerializeField]
    private UISprite   m_AttackSubOneSprite = null;
    [SerializeField]
    private UISprite   m_AttackSubTwoSprite = null;
    [SerializeField]
    private UISprite   m_SupportSubOneSprite = null;
    [SerializeField]
    private UISprite   m_SupportSubTwoSprite = null;

    /// <summary>
    /// Maps each slot to the UUID of the character placed in it, with at most one entry per slot.
    /// </summary>
    private Dictionary<SUB_TYPE, string> m_dicBatchSubCharacter = new Dictionary<SUB_TYPE, string>();                    // 출전 유닛

    private string  m_strMainCharacterUUID              = string.Empty;              // 사용자 본체

    // Use this for initialization
	void Start () 
    {
        // Start clears the slots, so any SetBatchCharacter call made before Start runs is lost.
        m_dicBatchSubCharacter.Clear();
        CharacterInstanceData data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_strMainCharacterUUID);
        if(data != null)
        {
            
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Icons are read again every frame, so a new main UUID shows on the next frame without an
        // explicit refresh.
        CharacterInstanceData data = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_strMainCharacterUUID);
        if (data != null)
        {
            m_MainCharacterSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(data.CharacterTemplate, eCharacterInfoDataType.ICON);
        }

        foreach(var pair in m_dicBatchSubCharacter)
        {
            CharacterInstanceData subdata = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(pair.Value);
            // A slot whose UUID has no instance data keeps whatever sprite it showed before.
            if(subdata != null)
            {
                switch(pair.Key)
                {
                    case SUB_TYPE.SUB_TYPE_ATTACK_ONE:
                        m_AttackSubOneSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subdata.CharacterTemplate, eCharacterInfoDataType.ICON);
                        
                        break;
                    case SUB_TYPE.SUB_TYPE_ATTACK_TWO:
                        m_AttackSubTwoSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subdata.CharacterTemplate, eCharacterInfoDataType.ICON);

                        break;
                    case SUB_TYPE.SUB_TYPE_SUPPORT_ONE:
                        m_SupportSubOneSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subdata.CharacterTemplate, eCharacterInfoDataType.ICON);

                        break;
                    case SUB_TYPE.SUB_TYPE_SUPPORT_TWO:
                        m_SupportSubTwoSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subdata.CharacterTemplate, eCharacterInfoDataType.ICON);

                        break;
                    default:
                        break;
                }
            }
        }
	}

    public void SetBatchCharacter(SUB_TYPE type, string UUID)
    {
        // Only slot values whose integer form is 0 to 3 are accepted; any other value is ignored.
        if ((int)type > 3 || (int)type < 0)
            return;

        // Dictionary.Add throws ArgumentException if the slot already holds a character, so
        // RemoveBatchCharacter must run before a new character is placed there.
        m_dicBatchSubCharacter.Add(type, UUID);
    }

    public void RemoveBatchCharacter(SUB_TYPE type)
    {
        if ((int)type > 3 || (int)type < 0)
            return;

        m_dicBatchSubCharacter.Remove(type);

        // The sprite is blanked here because Update only writes sprites for slots still in the
        // dictionary, and without this the old icon would stay on screen.
        switch (type)
        {
            case SUB_TYPE.SUB_TYPE_ATTACK_ONE:
                m_AttackSubOneSprite.spriteName = string.Empty;
                break;
            case SUB_TYPE.SUB_TYPE_ATTACK_TWO:
                m_AttackSubTwoSprite.spriteName = string.Empty;
                break;
            case SUB_TYPE.SUB_TYPE_SUPPORT_ONE:
                m_SupportSubOneSprite.spriteName = string.Empty;
                break;
            case SUB_TYPE.SUB_TYPE_SUPPORT_TWO:
                m_SupportSubTwoSprite.spriteName = string.Empty;
                break;
            default:
                break;
        }
    }

    public void SetMainCharacter(string strMainUUID)
    {
        m_strMainCharacterUUID = strMainUUID;
    }

    public void OnClickAttackSubOne()
    {

    }

    public void OnClickAttackSubTwo()
    {

    }

    public void OnClickSupportSubOne()
    {

    }

    public void OnClickSupportSubTwo()
    {

    }
}
