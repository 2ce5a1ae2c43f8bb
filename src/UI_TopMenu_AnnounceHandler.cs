/*
 * Shows top-menu announcement banners built from a string-table template and server parameters,
 * and also posts most of them to the chat tab as system messages. ShowMsg fills the template
 * according to the announcement type and passes the text to ShowGeneralMsg, which displays it and
 * records lastMsgTime. While lastMsgTime is set, further ShowMsg calls are dropped, not queued.
 * Update clears lastMsgTime once ANNOUNCE_KEEP_PERIOD seconds of unscaled time have passed.
 */
using UnityEngine;
using SimpleJSON;

public class UI_TopMenu_AnnounceHandler : CacheObject
{
    [SerializeField]
	private UILabel			m_AnnounceLabel;

	/// <summary>
	/// This is the number of seconds after the last shown message before ShowMsg accepts another.
	/// </summary>
	public const float	ANNOUNCE_KEEP_PERIOD = 3f;
	// 너무 자주 나오지 않도록, 같은 타입 안내방송 끝난 후 특정 시간 기다린다.
	// 예) 다음 방송은 3초 후에 허용
	float?				lastMsgTime;

	// 공지 이펙트 표시
	public void ShowGeneralMsg(string strMessage)
	{
        // 텍스트
        if (this.m_AnnounceLabel != null)
        {
            this.m_AnnounceLabel.text = strMessage;
            this.m_AnnounceLabel.color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Lobby_Font.ToString());
        }

        this.SelfObject.SetActive(true);

        // 반복 메시지를 받아들이지 않기 위함.
        this.lastMsgTime = Time.unscaledTime;
	}

	// 채팅 창에 시스템 메시지를 표시.
	public void ShowSystemMessageToChattingTab(string strMessage)
	{
		string strSender = BaseManager<StringTable>.Instance.GetString(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CHAT_SENDER_SYSTEM));

        Color fontColor = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_System_Message_Font.ToString());

        BaseManager<UIManager>.Instance.ShowInGameSystemMessage(strSender, string.Empty, strMessage, fontColor);
    }

	// 안내방송 메시지 표시함
	public void ShowMsg(eAnnounceType annType, JSONArray paramData)
    {
        // 아직 시간이 안지나서 안뜸.
        if ( lastMsgTime != null )
            return;

		string strMessage = BaseManager<StringTable>.Instance.GetString(HavanaString.GetStringKey(annType.ToString()));

		string userName = string.Empty;

		// 제일 첫번째 파라미터 prameterArray[0]는 무조건 유저 이름
		if (paramData != null && paramData.Count > 0)
			userName = paramData[0];

		// paramData[1] holds the item or character template ID, and paramData[2] holds the enhance
		// level, master level or chat text, depending on the type.
		int itemTID = 0;
		if (paramData != null && paramData.Count > 1)
			itemTID = paramData[1].AsInt;

		switch (annType)
		{
			case eAnnounceType.ANNOUNCE_TYPE_ITEM_RANKUP:
			case eAnnounceType.ANNOUNCE_TYPE_ITEM_SUMMON:
			
				string strItemName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTID, eItemInfoDataType.NAME);
				strItemName = BaseManager<StringTable>.Instance.GetString(strItemName);

				// An empty item name aborts without showing anything or starting the cooldown.
				if (string.IsNullOrEmpty(strItemName))
					return;

			    // The rank falls back to 6 when no template is found, so the key becomes
			    // STRING_RANK_6.
			    int rank = 6;

				BaseItemTemplate baseItemTempate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemTID);
			    if (baseItemTempate != null)
			        rank = baseItemTempate.ItemRank;

                string rankStringKey = "STRING_RANK_" + rank;

                rankStringKey = BaseManager<StringTable>.Instance.GetString(rankStringKey);

                strMessage = StringUtils.Replace(strMessage, '$', userName, rankStringKey, strItemName);

                break;

			case eAnnounceType.ANNOUNCE_TYPE_ITEM_ENHANCE:

				strItemName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTID, eItemInfoDataType.NAME);
				strItemName = BaseManager<StringTable>.Instance.GetString(strItemName);

				if (string.IsNullOrEmpty(strItemName))
					return;
				int enchantLevel = 0;
				if (paramData != null && paramData.Count > 2)
					enchantLevel = HavanaGlobal.GetInteger(paramData[2]);

				// A missing or zero level drops the announcement entirely, and lastMsgTime stays
				// unset.
				if (enchantLevel == 0)
					return;

				strMessage = StringUtils.Replace(strMessage, '$', userName, strItemName, enchantLevel.ToString());

				break;

			case eAnnounceType.ANNOUNCE_TYPE_MASTER_EVOLUTION:
			case eAnnounceType.ANNOUNCE_TYPE_MASTER_AWAKENING:

				// 마스터 각성 & 진화
				string strMasterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(itemTID, eCharacterInfoDataType.NAME);
				strMasterName = BaseManager<StringTable>.Instance.GetString(strMasterName);

				if (string.IsNullOrEmpty(strMasterName))
    				return;

				int masterLevel = 0;
				if (paramData != null && paramData.Count > 2)
					masterLevel = HavanaGlobal.GetInteger(paramData[2]);

				if (masterLevel == 0)
					return;

				strMessage = StringUtils.Replace(strMessage, '$', userName, strMasterName, masterLevel.ToString());

				break;

			case eAnnounceType.ANNOUNCE_TYPE_RECENTLY_CHATTING:
				string chat = string.Empty;
				if (paramData != null && paramData.Count > 2)
					chat = paramData[2];

				strMessage = StringUtils.Replace(strMessage, '$', userName, chat);

				break;
		}

		// Types not handled by the switch show the template text unchanged.
		ShowGeneralMsg(strMessage);
		// Recent-chat announcements appear only in the banner; every other type is also posted to
		// the chat tab.
		if (annType != eAnnounceType.ANNOUNCE_TYPE_RECENTLY_CHATTING)
			ShowSystemMessageToChattingTab(strMessage);
	}

	void Update()
	{
		// Update 메시지 주기 허용.
		if (lastMsgTime == null)
			return;

		// Unscaled time keeps the cooldown running even when Time.timeScale is changed or set to
		// zero.
		float time = Time.unscaledTime;
		// For example, a message shown at 10.0 s is cleared on the first frame after 13.0 s.
		if (lastMsgTime + ANNOUNCE_KEEP_PERIOD < time)
		{
			lastMsgTime = null;
		}
	}
}
