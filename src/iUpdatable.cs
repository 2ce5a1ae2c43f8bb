/*
 * Abstract MonoBehaviour contract for components that are handed a character instance, a skill
 * index or an item template, can export their information and can expose a
 * DynamicInfo_EventHandler; subclasses decide what each call does.
 */
using UnityEngine;

public abstract class iUpdatable : MonoBehaviour {
    //-----------------------------------------------------------------------------
   protected CharacterInstanceData m_characterInstanceData;
    /// <summary>
    /// Reads and writes the protected field directly, so setting it here does not go through
    /// SetCharacterInstance.
    /// </summary>
    public CharacterInstanceData CHARACTER_INSTANCE_DATA
    {
        get { return this.m_characterInstanceData; }
        set { this.m_characterInstanceData = value; }
    }

    public abstract void SetCharacterInstance(CharacterInstanceData characterInstance);
    //-----------------------------------------------------------------------------

    public abstract void SetSkillIndex(int nSkillIndex);
    //-----------------------------------------------------------------------------

    public abstract CharacterInstanceData GetCharacterInstance();
    //-----------------------------------------------------------------------------

    public abstract bool ExportInfo();
    //-----------------------------------------------------------------------------

    public abstract void SetItemTemplate(BaseItemTemplate baseItemTemplate);
    //-----------------------------------------------------------------------------

    public abstract DynamicInfo_EventHandler GetDynamicInfo();
    //-----------------------------------------------------------------------------

}
