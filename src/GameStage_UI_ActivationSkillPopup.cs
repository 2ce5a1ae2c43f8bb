/*
 * Fills a skill activation popup with the owner's icon, the skill name and a description, and can
 * destroy itself. SetData always clears the fields through Init first, so an early return leaves a
 * blank but fully opaque popup.
 */
#pragma warning disable 1591

using UnityEngine;

public class GameStage_UI_ActivationSkillPopup : MonoBehaviour {
    [SerializeField]
    private UIWidget m_ContainerWidget;
    [SerializeField]
    private UISprite m_OwnerIcon;
    [SerializeField]
    private UILabel m_SkillName;
    [SerializeField]
    private UILabel m_SkillDescription;

    public void SetData(SkillInstance instance) {
        Init();

        // The popup stays blank for a null instance or one whose DataSet has no value.
        if (instance == null || false == instance.DataSet.HasValue) {
            return;
        }

        if (instance.Owner == null || instance.Owner.CHAR_INSTANCE_DATA == null) {
            return;
        }

        // The name comes from the string table, looked up by the data set's NAME key.
        var skillName = BaseManager<StringTable>.Instance.GetString(instance.DataSet.Value.NAME);
        var spriteName = string.Empty;
        // Main characters and non-main characters below rank 4 use ICON, while rank 4 and above
        // use ICON2. Example: a non-main rank 3 owner gets ICON and rank 5 gets ICON2.
        if (instance.Owner.CHAR_INSTANCE_DATA.IsMain) {
            spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(instance.Owner.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON);
        }
        else {
            if (instance.Owner.CHAR_INSTANCE_DATA.Rank < 4) {
                spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(instance.Owner.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON);
            }
            else {
                spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(instance.Owner.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.ICON2);
            }
        }

        string skillDesc = _MakeSkillDesc(instance);

        if (m_OwnerIcon != null) {
            m_OwnerIcon.spriteName = spriteName;
        }

        if (m_SkillName != null) {
            m_SkillName.text = skillName;
        }

        if (m_SkillDescription != null) {
            m_SkillDescription.text = skillDesc;
        }
    }

    /// <summary>
    /// Restores full alpha, so a popup faded earlier becomes visible again when reused.
    /// </summary>
    public void Init() {
        if (m_ContainerWidget != null) {
            m_ContainerWidget.alpha = 1f;
        }
        
        if (m_OwnerIcon != null) {
            m_OwnerIcon.spriteName = string.Empty;
        }

        if (m_SkillName != null) {
            m_SkillName.text = string.Empty;
        }

        if (m_SkillDescription != null) {
            m_SkillDescription.text = string.Empty;
        }
    }

    private string _MakeSkillDesc(SkillInstance instance) {
        return string.Empty;
    }

    /// <summary>
    /// Destroys the whole game object, not just this component.
    /// </summary>
    public void DestroySelf() {
        Destroy(gameObject);
    }
}
