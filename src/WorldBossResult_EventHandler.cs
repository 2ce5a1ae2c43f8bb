/*
 * Runs the world-boss result screen. On Awake it shows a start message, waits three seconds, then
 * sends the game-end request with this component and OnResultMessage as the reply target. The
 * reply hides the message, shows the final panel, draws a result image for each of the three swap
 * groups, and fills the score from the play-stage info and the coin count from the reply. The
 * buttons either post a back event to the state manager or clear the battle managers and return to
 * the world map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class WorldBossResult_EventHandler : MonoBehaviour {
	[SerializeField]
	GameObject m_StartMessageObject;

	[SerializeField]
	GameObject m_LastObject;

	[SerializeField]
	UILabel m_TotalScoreLabel;

	[SerializeField]
	UILabel m_TotalCoinLabel;

	[SerializeField]
	UISprite m_Char_Tex_1;

	[SerializeField]
	UISprite m_Char_Tex_2;

	[SerializeField]
	UISprite m_Char_Tex_3;

	void Awake()
	{
		StartCoroutine(StartResult());
	}

	IEnumerator StartResult()
	{
		m_StartMessageObject.SetActive(true);

		yield return new WaitForSeconds(3.0f);

		BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;
		// The string names the reply method on this component, so it must match OnResultMessage
		// exactly.
		BaseManager<NetworkManager>.Instance.SendGameEnd(BaseManager<UserManager>.Instance.PlayStageInfo, this, "OnResultMessage");


		yield break;
	}

	public void OnResultMessage(object body)
	{
		m_StartMessageObject.SetActive(false );
		m_LastObject.SetActive(true);

		// These are the same enum-name keys the battle HUD uses to find its three swap groups.
		var swap_1 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_1.ToString("F"));
		var swap_2 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_2.ToString("F"));
		var swap_3 = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eWorldBossMainType.WB_MAIN_CHAR_3.ToString("F"));

		// A missing group hides its image; a group that exists but has no current character leaves
		// the image's enabled state and sprite unchanged.
		if (swap_1 != null)
		{
			var character_1 = swap_1.GetCurrentSwapCharacter();
			if (character_1 != null)
			{
				string imageName_1 = BaseManager<CharacterManager>.Instance.GetCharacterInfo(character_1.ObjectData, eCharacterInfoDataType.RESULT_IMAGE);
				m_Char_Tex_1.enabled = true;
				m_Char_Tex_1.spriteName = imageName_1;
			}
		}
		else
		{
			m_Char_Tex_1.enabled = false;
		}

		if (swap_2 != null)
		{
			var character_2 = swap_2.GetCurrentSwapCharacter();
			if (character_2 != null)
			{
				string imageName_2 = BaseManager<CharacterManager>.Instance.GetCharacterInfo(character_2.ObjectData, eCharacterInfoDataType.RESULT_IMAGE);
				m_Char_Tex_2.enabled = true;
				m_Char_Tex_2.spriteName = imageName_2;
			}
		}
		else
		{
			m_Char_Tex_2.enabled = false;
		}

		if (swap_3 != null)
		{
			var character_3 = swap_3.GetCurrentSwapCharacter();
			if (character_3 != null)
			{
				string imageName_3 = BaseManager<CharacterManager>.Instance.GetCharacterInfo(character_3.ObjectData, eCharacterInfoDataType.RESULT_IMAGE);
				m_Char_Tex_3.enabled = true;
				m_Char_Tex_3.spriteName = imageName_3;
			}
		}
		else
		{
			m_Char_Tex_3.enabled = false;
		}

		if (m_TotalScoreLabel != null)
		{
			m_TotalScoreLabel.text = BaseManager<UserManager>.Instance.PlayStageInfo.nScore.ToString();
		}

		if( m_TotalCoinLabel != null )
		{
			// The coin count comes from the WB_COIN field of the reply; a body that is not a
			// JSONObject leaves the coin label untouched.
			var data = (body) as JSONObject;
			if (data == null)
				return;

			m_TotalCoinLabel.text = JSONDataStruct.GetDataString(data, "WB_COIN");
		}
	}

	public void OnClickReturn()
	{
		BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK);
	}

	public void OnClickHome()
	{
		// Battle leftovers are cleared before the state change so the world map does not start
		// with the stage's monsters, skills, paths or triggers.
		BaseManager<HaObjectManager>.Instance.ClearMonsters();
		BaseManager<SkillManager>.Instance.ClearSkill();
		BaseManager<PathManager>.Instance.ClearPath();
		BaseManager<TriggerManager>.Instance.RemoveTriggerAll();

		StageBaseTemplateData stage = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
		// Passing the played stage as STAGE_TEMPLATE lets WorldMapState.SetParam store it, and
		// WorldMapState.StageOpenEvent then reopens that stage on the map.
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, eWorldMapParamType.STAGE_TEMPLATE, stage);
	}

	public void OnClickStats()
	{

	}
}
