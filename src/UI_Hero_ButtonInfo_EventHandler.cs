/*
 * Switches a button between a normal look and a maxed-out look. Assigning STATE stores the value
 * and calls Refresh. For NORMAL, Refresh enables the first UIButton found on this object or its
 * children, shows the normal objects and hides the max objects. Any other state disables that
 * button, hides the normal objects and shows the max objects. Null arrays and null entries are
 * skipped, so either list may be left empty in the inspector.
 */
using UnityEngine;

public class UI_Hero_ButtonInfo_EventHandler : CacheObject
{
    /// <summary>
    /// 일반 버튼에 대한 오브젝트 목록
    /// </summary>
    [SerializeField]
    private GameObject[] m_arrNormalObject;
    /// <summary>
    /// 강화 / 승급 / 스킬 마스터 레벨에 도달한 오브젝트 목록
    /// </summary>
    [SerializeField]
    private GameObject[] m_arrMaxObject;

    /// <summary>
    /// Written only through STATE, so every change of state is followed by a Refresh of the
    /// visuals.
    /// </summary>
    private eHeroButtonInfoState m_state;
    /// <summary>
    /// 버튼 상태 관리
    /// </summary>
    public eHeroButtonInfoState STATE
    {
        get { return m_state; }
        set
        {
            m_state = value;
            Refresh();
        }
    }
    /// <summary>
    /// 버튼 상태에 대한 갱신
    /// </summary>
    public void Refresh()
    {
        UIButton tempBtn = GetComponentInChildren<UIButton>();

        // Only NORMAL counts as clickable; every other eHeroButtonInfoState value falls into the
        // else branch, not just a max state.
        if (STATE == eHeroButtonInfoState.NORMAL)
        {
            if (tempBtn != null)
                tempBtn.enabled = true;
            if (m_arrNormalObject != null)
            {
                for (int i = 0; i < m_arrNormalObject.Length; i++)
                {
                    if (m_arrNormalObject[i] == null)
                        continue;
                    m_arrNormalObject[i].SetActive(true);   // 일반 버튼에
                }
            }
            if (m_arrMaxObject != null)
            {
                for (int i = 0; i < m_arrMaxObject.Length; i++)
                {
                    if (m_arrMaxObject[i] == null)
                        continue;
                    m_arrMaxObject[i].SetActive(false);    // 최대비활성
                }
            }
        }
        else
        {
            if (tempBtn != null)
                tempBtn.enabled = false;
            if (m_arrNormalObject != null)
            {
                for (int i = 0; i < m_arrNormalObject.Length; i++)
                {
                    if (m_arrNormalObject[i] == null)
                        continue;
                    m_arrNormalObject[i].SetActive(false);   // 일반 버튼에
                }
            }
            if (m_arrMaxObject != null)
            {
                for (int i = 0; i < m_arrMaxObject.Length; i++)
                {
                    if (m_arrMaxObject[i] == null)
                        continue;
                    m_arrMaxObject[i].SetActive(true);    // 최대비활성
                }
            }
        }
    }
}
