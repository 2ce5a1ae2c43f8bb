/*
 * Draws one item slot. SetData takes a template, or looks one up by ID, and hides every
 * sub-element through Init. It then shows either the soulstone layout or the normal icon layout,
 * depending on the item type. The template is kept so that OnIteminfo can open an info popup for
 * the last item shown. SetCount and SetLevel share a single label, so whichever is called last
 * decides its text.
 */
using UnityEngine;

public class CommonItemGrid : MonoBehaviour
{

    [SerializeField] UISprite m_NormalItemSprite;
    [SerializeField] UISprite m_SoulstoneSprite;
    [SerializeField] UISprite m_SoulstoneBack;
    [SerializeField] UISprite m_SoulstoneGradeLineSprite;
    [SerializeField] UILabel m_CountLabel;
    
    BaseItemTemplate m_ItemTemplate;

    /// <summary>
    /// Hides the icons, back and label; it leaves the grade line sprite and the stored template as
    /// they are.
    /// </summary>
    public void Init()
    {
        if( m_NormalItemSprite != null )
        {
            m_NormalItemSprite.gameObject.SetActive( false );
        }

        if( m_SoulstoneSprite != null )
        {
            m_SoulstoneSprite.gameObject.SetActive( false );
        }
        
        if( m_SoulstoneBack != null )
        {
            m_SoulstoneBack.gameObject.SetActive( false );
        }

        if( m_CountLabel != null )
        {
            m_CountLabel.gameObject.SetActive( false );
        }
    }

    public void SetCount( bool nEnabled, int nCount = 0 )
    {

        if( m_CountLabel != null )
        {
            m_CountLabel.gameObject.SetActive( nEnabled );
            // The text is written even when the label is hidden, so a later SetActive(true) shows
            // the last count.
            m_CountLabel.text = StringUtils.Append( "x", nCount.ToString() );
        }
    }

    public void SetLevel( bool nEnabled, int nLevel = 0 )
    {
        if( m_CountLabel != null )
        {
            m_CountLabel.gameObject.SetActive( nEnabled );
            m_CountLabel.text = StringUtils.Append( "Lv", nLevel.ToString() );
        }

    }

    public void SetAtlas( UIAtlas nAtlas )
    {
        if( m_NormalItemSprite != null )
        {
            m_NormalItemSprite.atlas = nAtlas;
        }
    }

	public void SetData( int itemId, bool bInGame = false )
    {
        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate( itemId );

        // An unknown ID leaves the slot blank instead of showing a stale icon.
        if( template == null )
        {
            Init();
            return;
        }

        this.SetData( template, bInGame );

	}

	public void SetData( BaseItemTemplate itemTemplate, bool bInGame = false )
    {
        Init();

        if( itemTemplate == null )
            return;

        m_ItemTemplate = itemTemplate;

        // Only soul items use the soulstone layout. Every other type sets the atlas before the
        // sprite name, so the name is resolved against that atlas.
        switch( itemTemplate.ItemType )
        {
            case eItemTypeData.E_ITEM_TYPE_SOUL:
                _SetSoulMode( itemTemplate, bInGame );
                break;
                
            default:
                SetAtlas( UI_Atlas_EventHandler.INSTANCE.GetAtlasIcon( itemTemplate ) );
                _SetNormalMode( itemTemplate );
                break;
        }
	}

	void _SetSoulMode( BaseItemTemplate itemTemplate, bool bInGame = false )
    {
        // 템플릿이 null일 경우에는 리턴.
        if( itemTemplate == null )
            return;

        // 소울 스톤 스프라이트 이름 바꾸기
        if( m_SoulstoneSprite != null )
        {
            m_SoulstoneSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( itemTemplate.ItemTemplateID, eItemInfoDataType.ICON );
            m_SoulstoneSprite.gameObject.SetActive( true );
        }

        if( m_SoulstoneBack != null )
        {
            ItemUIData uiData = BaseManager<ItemManager>.Instance.GetUIData( itemTemplate );
            if( uiData != null )
            {
                // The in-game flag picks which of the two back images from the UI data is used.
                if( bInGame )
                    m_SoulstoneBack.spriteName = uiData.BACK_IMAGE_INGAME;
                else
                    m_SoulstoneBack.spriteName = uiData.BACK_IMAGE;
            }

            // The back is shown even when no UI data is found, keeping whatever sprite it had.
            m_SoulstoneBack.gameObject.SetActive( true );
        }
        
        // The grade line sprite name is the property's grid image joined with the rarity enum's
        // name. If the master template or property info is missing, the method returns and the
        // grade line is left unchanged.
        CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetMasterTemplate_by_Soulstone( itemTemplate.ItemTemplateID );
        if( templateData == null )
            return;
        eCharacterProperty property                 = ( eCharacterProperty )templateData.GetInteger( eCharacterTemplateDataType.PROPERTY );
		CharacterPropertyInfo             propertyInfo   = BaseManager<CharacterManager>.Instance.GetPropertyInfo( property.ToString() );
        
        if( propertyInfo == null )
            return;

        string gradeImage = propertyInfo.GetString( eCharacterPropertyInfo.GRID_IMAGE );

        string strRarity = ( ( eCharacterRarity )templateData.GetInteger( eCharacterTemplateDataType.RARITY ) ).ToString();

        string s = StringUtils.Append( gradeImage, strRarity );
        
        if( m_SoulstoneGradeLineSprite != null )
        {
            m_SoulstoneGradeLineSprite.spriteName = s;
        }

    }

	void _SetNormalMode( BaseItemTemplate itemTemplate )
    {
        if( itemTemplate == null )
            return;
        if( m_NormalItemSprite != null )
        {
            m_NormalItemSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( itemTemplate.ItemTemplateID, eItemInfoDataType.ICON );
            m_NormalItemSprite.gameObject.SetActive( true );
        }

        if( m_SoulstoneGradeLineSprite != null )
        {
            // Normal items clear the grade line, so a soulstone frame from an earlier use of this
            // slot does not remain.
            m_SoulstoneGradeLineSprite.spriteName = string.Empty;
        }
    }

	public void OnIteminfo()
	{
		if( m_ItemTemplate == null )
			return;
        
		stUIItem uiItem = new stUIItem();

		uiItem.m_itemTemplate = m_ItemTemplate;

		UIMessage uiMsg = new UIMessage();
		uiMsg.SetUpItem( uiItem );
        
		// The popup opens only if the item template made it into the message's item-info data.
		if( uiMsg.POPUP_ITEM_INFO.m_itemTemplate != null )
			BaseManager<PopupManager>.Instance.MakePopupObject( eUIName.Pf_Popup_Goods_Item_Info, uiMsg );
        
	}
}
