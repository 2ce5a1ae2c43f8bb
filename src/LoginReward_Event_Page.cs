using UnityEngine;
using System;
using System.Security.Cryptography;

/// <summary>
/// Desription : 출석 체크 이벤트 페이지 
/// Date       : 2014-11-18
/// </summary>
/// 
public class LoginReward_Event_Page : LoginReward_BasePage
{
    /// <summary>
    /// Event page reports NONE, so grid items linked to it look up the NONE reward instance.
    /// </summary>
    [SerializeField] GameObject m_EventRewardObject;                // 이벤트보상 Object

    // 출석체크 보상 페이지 형태( 월간, 주간 등등 )
    public override eLogInRewardType GetLoginType()
    {
        return eLogInRewardType.NONE;
    }

    // 초기화
	public override void Init()
    {
       Refresh();
	}

    // 이벤트 보상 갱신
    public override void Refresh()
    {
	}
}
