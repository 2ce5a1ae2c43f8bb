/*
 * Popup that shows one recorded arena battle as two user panels. Init fills the self panel and the
 * enemy panel from the history entry's two sides, first with team data and then with the win or
 * loss result. Both buttons close the popup.
 */
using UnityEngine;

public class UI_PVP_RecordBattle_EventHandler : BasePopup
{
	#region Public Variables

	#endregion
	
	#region Private Variables  
    [SerializeField]
    eRecordBattleType m_BattleType;

    [SerializeField]
    UI_PVP_RecordBattle_UserInfo_EventHandler m_SelfInfo;

    [SerializeField]
    UI_PVP_RecordBattle_UserInfo_EventHandler m_EnemyInfo;

    ArenaHistoryInstance m_HistoryInstance;

    #endregion
	
	#region Function    
    protected override void Refresh()
    {
    }

    public void Init(ArenaHistoryInstance _HistoryInstance)
    {
        // A null argument keeps the previously stored history, so calling Init again with null
        // redraws the last battle.
        if (_HistoryInstance != null)
        {
            m_HistoryInstance = _HistoryInstance;
        }        

        if(m_HistoryInstance == null)
        {
            return;
        }

        if( m_SelfInfo == null || m_EnemyInfo == null)
        {
            return;
        }

        m_SelfInfo.Init(m_HistoryInstance.SelfData);
        m_EnemyInfo.Init(m_HistoryInstance.EnemyData);

        m_SelfInfo.SetBattleResult(m_HistoryInstance.SelfData.BattleResult);
        m_EnemyInfo.SetBattleResult(m_HistoryInstance.EnemyData.BattleResult);
    }
    #endregion


    #region UI Button CallBack
    public void OnClickOKButton()
    {
        base.OnCancleClick();
    }
    public void OnClickXButton()
    {
        base.OnCancleClick();
    }
	#endregion

}
