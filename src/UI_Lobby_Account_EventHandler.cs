/*
 * Lobby panel for choosing the main character from three character-tree nodes. OnEnable writes the
 * three names, marks the selected node and shows that node's name and description. Clicking one of
 * the three buttons sets the selected tree index locally, sends the change to the server and
 * updates the marks at once. When the reply arrives, OnReceivedChangeMain notifies the UI event
 * system and refreshes the name and description.
 */
using UnityEngine;

public class UI_Lobby_Account_EventHandler : MonoBehaviour {

	[SerializeField]	private UILabel				m_KnightLabel;
	[SerializeField]	private UILabel				m_HunterLabel;
	[SerializeField]	private UILabel				m_WizardLabel;

	[SerializeField]	private GameObject				m_KnightSelectObject;
	[SerializeField]	private GameObject				m_HunterSelectObject;
	[SerializeField]	private GameObject				m_WizardSelectObject;
	[SerializeField]	private UILabel                 m_labelLvlData;
	[SerializeField]	private UISprite                m_sliderExpSlider;
	[SerializeField]	private UILabel					m_CharacterNameLabel;
	[SerializeField]	private UILabel					m_CharacterDescLabel;

	/// <summary>
	/// Tree node indices of the three selectable characters; OnEnable pairs them with the knight,
	/// hunter and wizard labels, and the click handlers pair them with the matching select objects.
	/// </summary>
	private const int KnightTreeIndex = 1;
	private const int HunterTreeIndex = 101;
	private const int WizardTreeIndex = 201;

	void OnEnable()
	{
		_SetName(KnightTreeIndex, m_KnightLabel, null);
		_SetName(HunterTreeIndex, m_HunterLabel, null);
		_SetName(WizardTreeIndex, m_WizardLabel, null);

		UpdateAccountInfo();

		_RefreshSelectCharacterInfo();
	}

	public void     UpdateAccountInfo()
	{
		RefreshSelectImage();
	}

	/// <summary>
	/// Finds the template for the tree node, then fills each non-null label from a string table
	/// key; OnEnable passes null tooltips, so only names are written there.
	/// </summary>
	private void _SetName(int nTreeIndex, UILabel nameLabel, UILabel tooltipLabel)
	{
		CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(nTreeIndex);

		CharacterTemplateData table = BaseManager<CharacterManager>.Instance.GetTemplate(node.m_nCharacterTemplate);
		if (nameLabel != null) {
			string keyName = BaseManager<CharacterManager>.Instance.GetCharacterInfo (table, eCharacterInfoDataType.NAME);
			nameLabel.text = BaseManager<StringTable>.Instance.GetString(keyName); // 캐릭터이름
		}
		if (tooltipLabel != null) {
			string keyName = BaseManager<CharacterManager>.Instance.GetCharacterInfo (table, eCharacterInfoDataType.DESCRIPTION);
			tooltipLabel.text = BaseManager<StringTable>.Instance.GetString(keyName); // 캐릭터 설명
		}
	}

	/// <summary>
	/// All three marks are cleared first, so at most one shows; an index that matches none of the
	/// constants leaves all three hidden.
	/// </summary>
	private void RefreshSelectImage()
	{
		m_KnightSelectObject.SetActive(false);
		m_HunterSelectObject.SetActive(false);
		m_WizardSelectObject.SetActive(false);

		int select_TreeIndex = BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex;
		if (select_TreeIndex == KnightTreeIndex) {
			m_KnightSelectObject.SetActive (true);
		} else if (select_TreeIndex == HunterTreeIndex) {
			m_HunterSelectObject.SetActive (true);
		} else if (select_TreeIndex == WizardTreeIndex) {
			m_WizardSelectObject.SetActive (true);
		}
	}

	public void OnClickMain_1()
	{
		// A click on the character already selected, or while a lobby character change is in
		// progress, does nothing, so no duplicate request is sent; the other two handlers make the
		// same checks.
		if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex == KnightTreeIndex )
			return;
		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.CHARACTERCHANGE)
			return;

		// The selection is stored before the request goes out, and the network call gets this
		// component and the name of OnReceivedChangeMain for its reply.
		BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex = KnightTreeIndex;
		BaseManager<NetworkManager>.Instance.SendMainCharacterChange (KnightTreeIndex, this, "OnReceivedChangeMain");

		// 체크박스 활성화
		RefreshSelectImage();
	}
	public void OnClickMain_101()
	{
		if (BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex == HunterTreeIndex)
			return;
		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.CHARACTERCHANGE)
			return;

		BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex = HunterTreeIndex;
		BaseManager<NetworkManager>.Instance.SendMainCharacterChange (HunterTreeIndex, this, "OnReceivedChangeMain");

		// 체크박스 활성화
		RefreshSelectImage();
	}
	public void OnClickMain_201()
	{
		if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex == WizardTreeIndex)
			return;
		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.CHARACTERCHANGE)
			return;

		BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex = WizardTreeIndex;
		BaseManager<NetworkManager>.Instance.SendMainCharacterChange (WizardTreeIndex, this, "OnReceivedChangeMain");

		// 체크박스 활성화
		RefreshSelectImage();
	}

	// 수신 받고 실제 모델도 바꿔줌.
	private void OnReceivedChangeMain(object recvData)
	{
		// Reads back the index stored at click time, so the event carries the selection made
		// before the request, for example 101 after the hunter button.
		int mainCharacterKindType = BaseManager<UserManager>.Instance.GetSelf ().User_Instance.SelectTreeIndex;
		BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_LOBBY_CHANGE_MAIN_CHARACTER, new object[]{mainCharacterKindType});

		_RefreshSelectCharacterInfo();
	}

	private void _RefreshSelectCharacterInfo()
	{
		int	selectTreeIndex	   = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

		CharacterTemplateData template = null;

		// The template is looked up only when the node exists; both labels are written either way.
		CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(selectTreeIndex);
		if (node != null)
		{
			template = BaseManager<CharacterManager>.Instance.GetTemplate(node.m_nCharacterTemplate);
		}

		if( m_CharacterNameLabel != null)
		{
			string	keyName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(template, eCharacterInfoDataType.NAME);
			m_CharacterNameLabel.text =  BaseManager<StringTable>.Instance.GetString( keyName);
		}

		if( m_CharacterDescLabel != null)
		{
			string keyName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(template, eCharacterInfoDataType.DESCRIPTION);
			m_CharacterDescLabel.text =  BaseManager<StringTable>.Instance.GetString( keyName);
		}
	}
}
