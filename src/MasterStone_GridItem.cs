/*
 * Fills a grid cell with a master character's icon and a background sprite chosen by that
 * character's property. Three overloads resolve a template from an ID, a character instance or a
 * soul-stone item template. All of them funnel into the CharacterTemplateData overload, which
 * clears both sprites when no template is found.
 */
using UnityEngine;

public class MasterStone_GridItem : MonoBehaviour {

    [SerializeField]
    private UISprite    m_BackSprite;

    [SerializeField]
    private UISprite    m_MasterSprite;

    /// <summary>
    /// The background sprite name is the enum name produced by casting the template's PROPERTY
    /// integer to eMasterTypeSoulBackString.
    /// </summary>
    public void SetMasterTemplate(CharacterTemplateData templateData)
    {
        if (templateData == null)
        {
            m_MasterSprite.spriteName = string.Empty;
            m_BackSprite.spriteName = string.Empty;
            return;
        }

        if (m_MasterSprite != null)
        {
            m_MasterSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(templateData, eCharacterInfoDataType.ICON);
        }

        if (m_BackSprite != null)
        {
            m_BackSprite.spriteName = ((eMasterTypeSoulBackString)templateData.GetInteger(eCharacterTemplateDataType.PROPERTY)).ToString();
        }
    }

    public void SetMasterTemplate(int nTemplateID)
    {
        CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(nTemplateID);
        SetMasterTemplate(templateData);
    }

    public void SetMasterTemplate(CharacterInstanceData charInstData)
    {
        CharacterTemplateData templateData = null;

        if (charInstData != null)
        {
            templateData = charInstData.CharacterTemplate;
        }

        SetMasterTemplate(templateData);
    }

    /// <summary>
    /// Items that are not soul stones leave the cell unchanged instead of clearing it.
    /// </summary>
    public void SetMasterTemplate(BaseItemTemplate itemTemplate)
    {
        if (itemTemplate.ItemType != eItemTypeData.E_ITEM_TYPE_SOUL)
            return;

        CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetMasterTemplate_by_Soulstone(itemTemplate.ItemTemplateID);

        SetMasterTemplate(templateData);
    }
}
