/*
 * Holds Kakao invite settings and reward templates, filled by FriendSettings' template load from
 * the same JSON root. Each call reads one settings row, a list of milestone invite rewards, and
 * single join and per-invite reward templates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SimpleJSON;

public static class KakaoFriendSettings
{
	private const string settingsNode = "KAKAO_FRIEND_SETTINGS";
	private const string inviteRewardNode = "KAKAO_INVITE_REWARD_LIST";
	private const string joinRewardNode = "KAKAO_INVITE_SUCCESS_REWARD_LIST";
	private const string eachInviteRewardNode = "KAKAO_INVITE_REWARD";

	public static string InviteMessageTemplateID;
	public static int InvitationEventID;
	public static int MaxJoinerCount;

	/// <summary>
	/// Keyed by each row's REQUIRE value, so entries iterate in ascending order of that number.
	/// </summary>
	public static SortedList<int, PublisherInviteRewardTemplate> InviteRewardDict = new SortedList<int, PublisherInviteRewardTemplate>();
	public static PublisherInviteRewardTemplate EachJoinRewardTemplate;
	public static PublisherInviteRewardTemplate EachInviteRewardTemplate;

	public static void LoadTemplateData(JSONNode jsonNode)
	{
		if (jsonNode == null)
			return;

		var jsonObject = jsonNode as JSONObject;

		// This local shadows the constant of the same name, which is why the next line qualifies
		// it with the class name.
		JSONNode settingsNode = null;
		var settingsArray = jsonObject[KakaoFriendSettings.settingsNode] as JSONArray;
		if (settingsArray != null && settingsArray.Count >= 1)
		{
			settingsNode = settingsArray[0];
		}

		// Without a settings row the three values keep whatever they held before.
		if (settingsNode != null)
		{
			InviteMessageTemplateID = JSONDataStruct.GetDataString(settingsNode, "INVITE_MESSAGE_TEMPLATE");
			InvitationEventID = JSONDataStruct.GetDataInt(settingsNode, "INVITATION_EVENT_ID");
			MaxJoinerCount = JSONDataStruct.GetDataInt(settingsNode, "MAX_JOINER_COUNT");
		}

		var inviteRewardArray = jsonObject[inviteRewardNode] as JSONArray;
		if (InviteRewardDict == null)
			InviteRewardDict = new SortedList<int, PublisherInviteRewardTemplate>();
		// Cleared on every load so a reload replaces rather than appends the milestone rewards.
		InviteRewardDict.Clear();
		if (inviteRewardArray != null)
		{
			for (int i = 0; i < inviteRewardArray.Count; ++i)
			{
				var rewardTemplate = new PublisherInviteRewardTemplate(inviteRewardArray[i]);
				rewardTemplate.RewardType = PublisherInviteRewardTemplate.eInviteRewardType.ON_INVITE;
				// SortedList.Add throws ArgumentException on a repeated key, so two rows with the
				// same REQUIRE, e.g. 5 and 5, stop the load there.
				InviteRewardDict.Add(rewardTemplate.RequireNum, rewardTemplate);
			}
		}

		var eachJoinRewardArray = jsonObject[joinRewardNode] as JSONArray;
		// Only the first row is used; a missing or empty array keeps the previous template.
		if (eachJoinRewardArray != null && eachJoinRewardArray.Count > 0)
		{
			EachJoinRewardTemplate = new PublisherInviteRewardTemplate(eachJoinRewardArray[0]);
			EachJoinRewardTemplate.RewardType = PublisherInviteRewardTemplate.eInviteRewardType.ON_JOIN;
		}

		var eachInviteRewardArray = jsonObject[eachInviteRewardNode] as JSONArray;
		if (eachInviteRewardArray != null && eachInviteRewardArray.Count > 0)
		{
			EachInviteRewardTemplate = new PublisherInviteRewardTemplate(eachInviteRewardArray[0]);
			EachInviteRewardTemplate.RewardType = PublisherInviteRewardTemplate.eInviteRewardType.ON_EACH_INVITE;
		}
	}
}
