/*
 * Grid item for a login reward package. It parses the package key as an eLogInRewardType, looks up
 * the player's matching reward instance, shows its remaining days and opens the premium login
 * reward popup when clicked. CheckValidData adds the parse and instance checks to the base
 * validation, and the lobby slot uses that result to decide whether to keep the item.
 */
using UnityEngine;

public class UI_OwnPackageLoginRewardGriditem : baseUsePackageGridItem 
{
	#region Init
	[SerializeField]
	private UILabel m_RemainTimeLabel;
	
	private LogInReward_Instance m_logInRewadInstance;

	public override eUsePackageGridItemType GetType()
	{
		return eUsePackageGridItemType.E_LOGIN_REWARD;
	}
	protected override void Init()
	{
		if(m_PackageData == null)
		{
			return;
		}
		base.Init();

		eLogInRewardType eRewardType;
		// If the key fails to parse, the stored reward instance is left unchanged.
		try{eRewardType = (eLogInRewardType)System.Enum.Parse(typeof(eLogInRewardType), m_PackageData.strKey, true);}
		catch(System.Exception) {return;}

		m_logInRewadInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(eRewardType);

	}

	public override void Refresh()
	{
		base.Refresh();

		if(m_RemainTimeLabel != null)
		{
			// The remaining day count is filled into the common remaining-day format string.
			m_RemainTimeLabel.text =  string.Format( HavanaString.GetCommonString(eHavanaStringKey.STRING_PACKAGE_DRAWER_REMAIN_DAY),
			                                         m_logInRewadInstance.GetRemainDay());
		}
	}

	public override bool CheckValidData()
	{
		bool bValid = base.CheckValidData();

		if(bValid == false)
		{
			return false;
		}
		eLogInRewardType eRewardType;
		try{eRewardType = (eLogInRewardType)System.Enum.Parse(typeof(eLogInRewardType), m_PackageData.strKey, true);}
		catch(System.Exception) {return false;}

		if(BaseManager<UserManager>.Instance.GetSelf().Login_Instance.HasLoginRewardInstance(eRewardType) == false)
		{
			return false;
		}
		return true;
	}
	#endregion

	public override void OnClickItem()
	{
		// Clicks do nothing until Init has found a reward instance; the popup opens before the
		// base click handling.
		if(m_logInRewadInstance == null)
		{
			return;
		}

		BaseManager<UIManager>.Instance.ShowPremiumLoginRewardPopup(m_logInRewadInstance.REWARD_TYPE);
		base.OnClickItem();
	}
}
