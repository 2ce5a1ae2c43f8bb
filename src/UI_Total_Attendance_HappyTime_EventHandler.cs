/*
 * Happy-time attendance page. Init clears the tooltip and both reward-time labels, then Refresh
 * fills them with localized strings whose keys come from GameEventTemplate.SettingData.
 */
using UnityEngine;

public class UI_Total_Attendance_HappyTime_EventHandler : UI_Total_Attendance_Base
{
    [SerializeField] private UILabel m_Reward_1_Time;
    [SerializeField] private UILabel m_Reward_2_Time;
    [SerializeField] private UILabel m_ToolTip_Label;
    
    public override void Init(eLogInRewardType _LoginRewardType)
    {
        base.Init(_LoginRewardType);

        // Labels are blanked first, so a type without a game event never shows text from an
        // earlier Init.
        if (m_ToolTip_Label != null)
        {
            m_ToolTip_Label.text = string.Empty;
        }
        if (m_Reward_1_Time != null)
        {
            m_Reward_1_Time.text = string.Empty;
        }
        if (m_Reward_2_Time != null)
        {
            m_Reward_2_Time.text = string.Empty;
        }
        
        Refresh();
    }

    private void Refresh()
    {
        // Only a type that base Init mapped to a game event gets text; for EVENT_TYPE_NONE the
        // labels stay empty.
        if (m_gameEventType == GameEventType.EVENT_TYPE_NONE)
        {
            return;
        }
        
        if (m_ToolTip_Label != null)
        {
            m_ToolTip_Label.text = BaseManager<StringTable>.Instance.GetString(GameEventTemplate.SettingData.HAPPYTIME_REWARD_TOOLTIP);
        }

        if (m_Reward_1_Time != null)
        {
            m_Reward_1_Time.text = BaseManager<StringTable>.Instance.GetString(GameEventTemplate.SettingData.HAPPY_TIME_REWARD_TIME_1);
        }

        if (m_Reward_2_Time != null)
        {
            m_Reward_2_Time.text = BaseManager<StringTable>.Instance.GetString(GameEventTemplate.SettingData.HAPPY_TIME_REWARD_TIME_2);
        }
    }
    
}
