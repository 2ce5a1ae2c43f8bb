/*
 * Drives one attendance page. It collects the day cells under its object and refreshes each with
 * its day number. It plays the check animation for a reward that was pending at login, and shows
 * the last-day reward and, for cycle periods, its texture and notice. Init resets the last-day
 * widgets, rebinds the cells and calls Refresh, which reads the player's record for the page's
 * type from UserManager along with the client-side period info. PlayCheckAniComplate is set once
 * no animation is due or the animation has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class LoginReward_Monthly_Page : LoginReward_BasePage
{
    [SerializeField]
    private GameObject m_LastDayRewardObject;

    [SerializeField]
    private UITexture m_LastRewardTex;

    [SerializeField]
    private UILabel m_LastRewardNotice;

    [SerializeField]
    private float m_AniInvokeTime = 0.5f;

    [SerializeField]
    private eLogInRewardType m_LoginType = eLogInRewardType.LOGIN_REWARD_TYPE_MONTHLY;

    public override eLogInRewardType GetLoginType()
    {
        return m_LoginType;
    }
    public void SetLoginType(eLogInRewardType eType)
    {
        m_LoginType = eType;
    }

    public override void Init()
    {
        base.Init();
        if (m_LastDayRewardObject != null)
        {
            m_LastDayRewardObject.SetActive(false);
        }        
        if (m_LastRewardTex != null)
        {
            m_LastRewardTex.mainTexture = null;
        }
        if (m_LastRewardNotice != null)
        {
            m_LastRewardNotice.text = string.Empty;
        }
        listGridItem.Clear();

        // Cells are taken in hierarchy order, so the i-th one found becomes day i+1; by default
        // GameObject.GetComponentsInChildren skips inactive objects.
        LoginReward_GridItem_EventHandler[] arrGridItem = SelfObject.GetComponentsInChildren<LoginReward_GridItem_EventHandler>();
        if (arrGridItem != null)
        {
            listGridItem.AddRange(arrGridItem);
        }
        for(int i=0; i<listGridItem.Count; i++)
        {
            listGridItem[i].ParentPage = this;
        }        
        Refresh();
    }

    public override void Refresh()
    {
        if (listGridItem == null)
            return;

        for (int i=0; i<listGridItem.Count; i++)
        {
            if (listGridItem[i] == null)
                continue;

            int nDayCount = i+1;         
            listGridItem[i].Refresh(nDayCount);
        }

        // Flat-rate types never play the check animation and are marked complete at once.
        switch (GetLoginType())
        {
            case eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_1:
            case eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_2:
            case eLogInRewardType.LOGIN_REWARD_WEEKLY_FLAT_RATE_3:
            case eLogInRewardType.LOGIN_REWARD_MONTHLY_FLAT_RATE_1:
            case eLogInRewardType.LOGIN_REWARD_MONTHLY_FLAT_RATE_2:
                {
                    PlayCheckAniComplate = true;
                }
                break;
            default:
                {
                    if (BaseManager<LogInRewardManager>.Instance.IsPendingReward(GetLoginType()))
                    {
                        // 출석 아이템이 획득한 상태로 로그인 했다면
                        // 출석 체크 에니메이션 포즈 실행
                        StartCoroutine(_PlayCheckAnimation());
                        // The pending entry is removed right after the animation starts, so a
                        // later Refresh does not replay it.
                        BaseManager<LogInRewardManager>.Instance.RemovePendingReward(GetLoginType());
                    }
                    else
                    {
                        PlayCheckAniComplate = true;
                    }
                }
                break;
        }        

        LogInReward_Instance targetInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(GetLoginType());
        if (targetInstance != null)
        {
            // Shown only when the acquired count equals the number of cells, e.g. 28 of 28;
            // Refresh never hides it again, only Init does.
            if (targetInstance.ACQUIRE_COUNT == listGridItem.Count && m_LastDayRewardObject != null)
            {
                // 만료되기 전까지 마지막 날에 보상 보여주기
                m_LastDayRewardObject.SetActive(true);
            }

            // Cycle periods take their last-reward texture and notice key from
            // LoginRewardInfoGetter_Client; other expire types keep what Init left.
            if (targetInstance.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
            {
                LoginRewardInfo_Period info = LoginRewardInfoGetter_Client.GetRewardInfo(targetInstance.REWARD_TYPE);
                if (info != null)
                {
                    string strTexName = info.strLastRewardTexture;
                    string strNotice = info.strLastRewardNotice;
                    if (m_LastRewardTex != null)
                    {
                        StartCoroutine(_LoadLastRewardTexture(strTexName));
                    }

                    if (m_LastRewardNotice != null)
                    {
                        m_LastRewardNotice.text = BaseManager<StringTable>.Instance.GetString(strNotice);
                    }
                }
            }
        }
    }


    IEnumerator _LoadLastRewardTexture(string texName)
    {
        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(LoginRewardInfo_Period.lastRewardTexAssetBundleName, texName, typeof(Texture));
        if (operation != null)
        {
            yield return operation;

            Texture loadedTex = operation.GetAsset<Texture>();
            if(m_LastRewardTex != null)
            {
                m_LastRewardTex.mainTexture = loadedTex;
            }            
        }
        // Unloaded after the attempt, even when no operation was returned.
        AssetBundleManager.UnloadAssetBundle(LoginRewardInfo_Period.lastRewardTexAssetBundleName);
    }

    IEnumerator _PlayCheckAnimation()
    {
        LogInReward_Instance targetInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(GetLoginType());
        if (targetInstance == null)
            yield break;

        // More acquisitions than cells means there is no cell to animate, so the page just reports
        // completion.
        if (listGridItem.Count < targetInstance.ACQUIRE_COUNT)
        {            
            PlayCheckAniComplate = true;
            yield break;
        }

        // Waits m_AniInvokeTime seconds, 0.5 unless changed in the inspector, before marking the
        // cell.
        yield return new WaitForSeconds(m_AniInvokeTime);

        // ACQUIRE_COUNT is 1-based, so 5 acquisitions target the cell at index 4.
        if(listGridItem[targetInstance.ACQUIRE_COUNT-1] != null)
        {
            listGridItem[targetInstance.ACQUIRE_COUNT-1].OnAcquired_Object();
            // One frame passes between the acquired state and the check animation.
            yield return new WaitForEndOfFrame();

            listGridItem[targetInstance.ACQUIRE_COUNT - 1].PlayCheckAnimation();
            PlayCheckAniComplate = true;
        }        
    }
}
