using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

/// <summary>
/// Desription : 출석 체크 기본 페이지 클래스
/// Date       : 2014-11-18
/// </summary>
/// 
public class LoginReward_BasePage : CacheObject {

    protected List<LoginReward_GridItem_EventHandler> listGridItem      = new List<LoginReward_GridItem_EventHandler>();           // 보상 Grid
    protected int nItemTotalCount;                                                                                                  // Item 등록 최대 갯수
    /// <summary>
    /// Grid items show today's line only after the check animation has finished.
    /// </summary>
    public bool PlayCheckAniComplate = false;                                                                                      // CheckAni 플레이 완료 체크

    // Login Reward의 Enum 반환( 출석체크, 이벤트 등등 )
    public virtual eLogInRewardType GetLoginType()
    {
        return eLogInRewardType.NONE;
    }

    // 초기화
	public virtual void Init()
    {
        PlayCheckAniComplate = false;
	}

    // 페이지에서 각 Grid정보 갱신
	public virtual void Refresh()
    {
	}
}
