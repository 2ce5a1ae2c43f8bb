/*
 * Drives a premium login-reward popup for one eLogInRewardType. Refresh reads the reward template
 * and the user's reward instance for RewardType, then fills the title, remaining days,
 * first-reward tooltip, count and icon. It also starts a coroutine that loads the banner texture
 * from an asset bundle. The embedded monthly page receives the same type whenever RewardType is
 * set and again on every Refresh. Init only calls Refresh, so RewardType must be set before Init
 * for that type's template to load.
 */
using System.Collections;
using UnityEngine;

public class UI_PremiumLoginReward_EventHandler : CacheObject
{
    [SerializeField]
    public LoginReward_Monthly_Page m_MonthlyReward_eventHandler;

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UITexture m_Texture;
    [SerializeField] private UILabel m_RemainedDays;
    
    [SerializeField] private UILabel m_FirstBonusTooltip;
    [SerializeField] private UISprite m_FirstBonusIcon;
    [SerializeField] private UILabel m_FirstBonusCount;
    
    private eLogInRewardType m_RewardType;
    public eLogInRewardType RewardType
    {
        get { return m_RewardType; }
        // Setting the type pushes it to the monthly page at once, so the page follows this popup's
        // type even before the next Refresh.
        set
        {
            m_RewardType = value;

            if (m_MonthlyReward_eventHandler != null)
            {
                m_MonthlyReward_eventHandler.SetLoginType(value);
            }
        }
    }
    
    public void Init()
    {
        Refresh();
    }
    
    IEnumerator SetTexture(string assetBundle, string textureName)
    {
        if (m_Texture == null)
        {
            yield break;
        }

        // Cleared before any early exit, so a missing bundle or texture name, a failed load or a
        // null asset leaves the texture empty instead of keeping the previous image.
        m_Texture.mainTexture = null;
        
        if (string.IsNullOrEmpty(assetBundle) || string.IsNullOrEmpty(textureName) )
        {
            yield break;
        }
        
        var operation = AssetBundleManager.LoadAssetAsync(assetBundle, textureName, typeof( Texture ) );
        
        if (operation == null)
        {
            yield break;
        }

        yield return operation;
        
        var loadedTex = operation.GetAsset< Texture >();
        
        if (loadedTex == null)
        {
            yield break;
        }
        
        m_Texture.mainTexture = loadedTex;
    }

    public void Refresh()
    {
        LogInRewardTemplate logInRewardTemplate = LogInRewardTemplate.GetTemplate(RewardType);

        // A missing template or reward instance returns before any widget is touched, so the popup
        // keeps whatever it showed before.
        if (logInRewardTemplate == null)
        {
            return;
        }
        
        LogInReward_Instance rewardInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(RewardType);
        
        if (rewardInstance == null)
        {
            return;
        }
        
        
        if( m_TitleLabel != null )
        {
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(logInRewardTemplate.UI_TITLE_LABEL_KEY);
        }
        
        StartCoroutine(SetTexture(logInRewardTemplate.UI_TEXTURE_ASSETBUNDLE, logInRewardTemplate.UI_TEXTURE_NAME));

        if (m_RemainedDays != null)
        {
            int remainDay = rewardInstance.GetRemainDay();
            
            int totalDay = rewardInstance.GetRemainDay();
            
            // remainDay is the only format argument, so the common string's first placeholder
            // receives it.
            string dayValueString = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_DRAWER_REMAIN_DAY), remainDay);
            
            m_RemainedDays.text = dayValueString;
        }
        
        if( m_MonthlyReward_eventHandler != null )
        {
            m_MonthlyReward_eventHandler.SelfObject.SetActive(true);
            // The page is given the type before its Init is called.
            m_MonthlyReward_eventHandler.SetLoginType( RewardType );
            m_MonthlyReward_eventHandler.Init();
        }
        
        if (m_FirstBonusTooltip != null)
        {
            m_FirstBonusTooltip.text = BaseManager<StringTable>.Instance.GetString(logInRewardTemplate.FIRST_REWARD_TOOLTIP);
        }

        if (m_FirstBonusCount != null)
        {
            // Grouped thousands with no decimals: 12000 shows as 12,000 and 0 as 0.
            m_FirstBonusCount.text = logInRewardTemplate.FIRST_REWARD_COUNT.ToString("#,##0");
        }

        if (m_FirstBonusIcon != null)
        {
            m_FirstBonusIcon.spriteName = logInRewardTemplate.FIRST_REWARD_ICON;
        }
        
        
    }
    
    public void OnClickExit()
    {
        BaseManager<UIManager>.Instance.Next();
    }

    public void OnDisable()
    {
        
    }
}
