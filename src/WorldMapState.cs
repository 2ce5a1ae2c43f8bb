/*
 * Runs the world-map state. Entry shows the top menu, and that menu's callback turns on the
 * world-map object, opens the world-map UI and hides the lobby. Parameters given before entry wait
 * in fields until the world-map UI reports it is loaded. StageOpenEvent then uses one of them to
 * open a stage, an episode list or a shortcut icon. Leaving the state resets the pending stage,
 * episode and type and hides the world-map manager's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class WorldMapState : BaseState
{
	StageBaseTemplateData m_StageTemplate;
	bool m_bDecksetting;

	StageBaseTemplateData m_EpisodeStageTemplateData;
	StageBaseTemplateData m_ShortCutStageTemplateData;

	/// <summary>
	/// STAGE_TYPE_COUNT acts as the no-type value, and EndState restores it.
	/// </summary>
	eStageTemplateTypeData m_StageType = eStageTemplateTypeData.STAGE_TYPE_COUNT;

	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_WORLD_MAP;
	}

	protected override IEnumerator _SceneLoadComplete()
	{
		yield return null;

		// After the scene loads, the fade-out starts and the main character is started when no
		// lobby scene data exists. The map then jumps to its current episode and its object is
		// switched off; the top-menu callback in StartState is what switches it on.
		Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeOutCoroutine(0.0f, 0.5f));
		if (Lobby_SerialObject.instance.LOBBY_SCENE_DATA == null)
		{
			int nTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			yield return BaseManager<StateManager>.Instance.StartMainCharacter(nTreeIndex);
		}

		if (Lobby_SerialObject.instance.WORLDMAP_OBJECT != null)
		{
			GameObject worldmapObject = Lobby_SerialObject.instance.WORLDMAP_OBJECT;
			if (worldmapObject != null)
			{
				yield return new WaitForEndOfFrame();

				if (WorldMapManager.Instance != null)
				{
					WorldMapManager.Instance.MoveeEpisodeImmediately(WorldMapManager.Instance.CURRENT_EPISODE_INDEX);
				}

				worldmapObject.SetActive(false);
			}
		}

		BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);
	}

	public override void StartState()
	{
		base.StartState();

		// Resets time scale so the map runs at normal speed whatever the previous state left.
		Time.timeScale = 1.0f;
		_TopMenuLoad(null, null);
		// Everything in this callback waits for the top menu to load. The world map's own load
		// callback, StageOpenEvent, is registered from inside it, so pending stage requests are
		// applied only after the top menu is up.
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_TopMenu, eUIPriority.Pf_Ui_Priority_1, (uiObject, paramData) =>
		{
			_TopMenuLoad(uiObject, paramData);

			// worldmap 오브젝트를 활성화 한다.
			GameObject WorldMapObject = Lobby_SerialObject.instance.WORLDMAP_OBJECT;
			if (WorldMapObject != null)
			{
				WorldMapObject.SetActive(true);
			}

			// 비동기 로딩을 시작한다.
			BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_WorldMap, eUIPriority.Pf_Ui_Priority_1, StageOpenEvent);

			BaseManager<UIManager>.Instance.HideUI(eUIName.Pf_Ui_Lobby);

			Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.7f, 0.5f));

		});
		BaseManager<UIManager>.Instance.SetStackUI_CBMethod(eUIName.Pf_Ui_TopMenu, null);


	}

	public override void SetParam(object[] param)
	{
		// param[0] selects how param[1] is read; arrays shorter than two elements change nothing.
		if (param != null && param.Length > 1)
		{
			eWorldMapParamType type = (eWorldMapParamType)param[0];
			if (type == eWorldMapParamType.STAGE_TEMPLATE)
			{
				m_StageTemplate = param[1] as StageBaseTemplateData;

                if (param.Length > 2) {
                    // An optional third element turns deck setting on; a null or non-bool value
                    // reads as false.
                    var boolParam = param[2] as bool? ?? false;
                    m_bDecksetting = boolParam;
                }
			}
			else if (type == eWorldMapParamType.STAGE_TYPE)
			{
				m_StageType = (eStageTemplateTypeData)param[1];
			}
			else if (type == eWorldMapParamType.EPISODE_SELECT)
			{
				m_EpisodeStageTemplateData = param[1] as StageBaseTemplateData;
			}
			else if ( type == eWorldMapParamType.MISSION_SHORT_CUT )
			{
				m_ShortCutStageTemplateData = param[1] as StageBaseTemplateData;
			}
		}
	}

	private void Back()
	{
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
	}

	void _TopMenuLoad(GameObject uiObject, object[] paramData)
	{
		BaseManager<UIManager>.Instance.SetBackButtonMode(null);
	}

	/// <summary>
	/// Only the first pending request is handled, checked in the order stage, episode, shortcut.
	/// </summary>
	public void StageOpenEvent(GameObject uiObject, object[] paramData)
	{
		if (uiObject == null)
			return;

		UI_WorldMap_EventHandler eventHandler = uiObject.GetComponentInChildren<UI_WorldMap_EventHandler>();

		// 이미 징검다리가 열린 상태에서 오는 경우
		if (m_StageTemplate != null)
		{
			if (eventHandler != null)
			{
				eventHandler.OpenStage(m_StageTemplate, m_bDecksetting);
			}

			// The stage request and deck flag are cleared even without an event handler, while the
			// episode and shortcut requests below are cleared only once a handler has taken them.
			m_StageTemplate = null;
            m_bDecksetting = false;
        }
		else if (m_EpisodeStageTemplateData != null)
		{
			if (eventHandler != null)
			{
				eventHandler.OpenEpisodeList(m_EpisodeStageTemplateData);
				m_EpisodeStageTemplateData = null;
			}
		}
		else if (m_ShortCutStageTemplateData != null )
		{
			if (eventHandler != null)
			{
				eventHandler.StraightIconOn(m_ShortCutStageTemplateData, true);
				m_ShortCutStageTemplateData = null;
			}
		}

		if (eventHandler != null)
		{
			// The back button is bound to the map handler after any stage or list has been opened.
			BaseManager<UIManager>.Instance.SetBackButtonMode(eventHandler.OnClick_BackButton);
		}
	}

	public override void EndState()
	{
		m_NextState = null;
		m_StageTemplate = null;
		m_EpisodeStageTemplateData = null;
		// Clears pending stage, episode and type so a later entry does not reopen them.
		m_StageType = eStageTemplateTypeData.STAGE_TYPE_COUNT;

		if (WorldMapManager.Instance != null)
		{
			WorldMapManager.Instance.gameObject.SetActive(false);
		}

		_DestroyStateUI();
	}

	public override bool UpdateState()
	{
		return true;
	}

	public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
	{
		base.ProcessUIEvent(uiEvent, parameters);
	}

	public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
	{
		switch (messageType)
		{
			case eTCP_MessageType.GAME_START:
				{
					// GAME_START goes on only when the last packet was flagged successful; other
					// message types are ignored here.
					if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess)
					{
						StartGameProcess(body);
					}
				}
				break;
		}
	}
}
