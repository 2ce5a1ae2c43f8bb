/*
 * Runs the corps PVP result screen. Awake starts a coroutine that shows the start message for
 * three seconds, then reports the game end to the network manager and names OnResultMessage as the
 * callback. When the reply arrives, OnResultMessage swaps the start message for the final panel,
 * fills the portrait sprites from the self swap group and shows the stage score. One click handler
 * raises the UI back event; the other clears stage runtime managers and then returns to the world
 * map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CorpsPVPResult_EventHandler : MonoBehaviour {

    [SerializeField]
    private GameObject  m_StartMessageObject = null;
    [SerializeField]
    private GameObject  m_LastObject = null;
    [SerializeField]
    private UILabel     m_TotalScoreLabel = null;

    [SerializeField]
    private UISprite [] m_Char_Texture = null;
	
    void Awake()
    {
        StartCoroutine(StartResult());
    }

    IEnumerator StartResult()
    {
        m_StartMessageObject.SetActive(true);

        yield return new WaitForSeconds(3);

        // Set on the network manager just before SendGameEnd, so it is already in place when this
        // request goes out.
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;
        BaseManager<NetworkManager>.Instance.SendGameEnd(BaseManager<UserManager>.Instance.PlayStageInfo, this, "OnResultMessage");

        yield break;
    }

    public void OnResultMessage(object body)
    {
        // Every portrait is hidden first, so slots beyond the number of characters in the group
        // stay hidden.
        for (int nIndex = 0; nIndex < m_Char_Texture.Length; ++nIndex)
        {
            m_Char_Texture[nIndex].enabled = false;
        }

        m_StartMessageObject.SetActive(false);
        m_LastObject.SetActive(true);
        BaseSwapCharacter swap = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(eCorpsPVPType.CORPS_PVP_SELF.ToString("F"));


        if (null != swap)
        {
            int index = 0;
            List<GameCharacter> all = swap.GetAllCharacterArray();
            foreach (var pair in all)
            {
                string resultIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(pair.ObjectData, eCharacterInfoDataType.RESULT_IMAGE);
                
                // Characters beyond the sprite array are counted but not shown; with 3 sprites and
                // 4 characters, the fourth is skipped.
                if (index < m_Char_Texture.Length)
                {
                    m_Char_Texture[index].enabled = true;
                    m_Char_Texture[index].spriteName = resultIcon;
                }

                ++index;
            }

        }

        if (m_TotalScoreLabel != null)
        {
            m_TotalScoreLabel.text = BaseManager<UserManager>.Instance.PlayStageInfo.nScore.ToString();
        }
    }


    public void OnClickReturn()
    {
        BaseManager<StateManager>.Instance.NotifyUIEvent(eUIEvent.E_UI_GAME_BACK);
    }

    public void OnClickHome()
    {        
        // Monsters, skills, paths and triggers are cleared before the state change. The state
        // change then receives the current stage template as its world map parameter.
        BaseManager<HaObjectManager>.Instance.ClearMonsters();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<PathManager>.Instance.ClearPath(); //  패스 매니저 초기화
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();

        StageBaseTemplateData templateData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP, (object)eWorldMapParamType.STAGE_TEMPLATE, (object)templateData);
    }


    public void OnClickStats()
    {

    }
}
