/*
 * Shows a list of received items in pages of at most ten grid entries, revealing each entry in
 * turn with a sound. Init hands the list to the ShowAllRecive coroutine. That coroutine builds a
 * page with Show, reveals it with ShowGridItem, then waits until OnClickOk clears m_IsPlaying
 * before it clears the grid and builds the next page. When the list is empty, the optional
 * callback runs and the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Reward_All_Recive_Result_EventHandler : CacheObject
{
    [SerializeField]
    private GameObject	m_GridItemPrefab; // Grid에 추가할 아이템 프리팹
    [SerializeField]
    private UIGrid		m_Grid;
    private System.Action m_CallBack;

    private const int   LIMIT_SHOW_COUNT = 10; // 한 번에 표시하는 갯수 제한
    private bool        m_IsPlaying = false;
    private List<ItemInstanceInfo> m_ItemInstanceInfoList = new List<ItemInstanceInfo>();
    public float		m_IntervalTime = 0.15f;

    private List<UI_Reward_All_Recive_GridItem_EventHandler> m_GridItemList = new List<UI_Reward_All_Recive_GridItem_EventHandler>();

    public void Init(List<ItemInstanceInfo> itemInstanceInfoList, System.Action callback = null)
    {
        // The caller's list is kept by reference, and Show removes each shown page from it, so the
        // caller's list ends up empty.
        m_ItemInstanceInfoList = itemInstanceInfoList;
        m_CallBack             = callback;

        StartCoroutine(ShowAllRecive());
    }

    private IEnumerator ShowAllRecive()
    {
        // For example, 23 items give pages of 10, 10 and 3, and each page needs its own OK click;
        // an empty list goes straight to the callback.
        while (m_ItemInstanceInfoList.Count > 0)
        {
            Show(m_ItemInstanceInfoList);

            yield return StartCoroutine(ShowGridItem());
            // Together with the next wait, this pauses for twice m_IntervalTime (0.3 seconds by
            // default) before the finish sound.
            yield return new WaitForSeconds(m_IntervalTime);

            // 다 보여진 sound 재생
            yield return new WaitForSeconds(m_IntervalTime);
            HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Post_Get_All_Open_Finish.ToString());

            // 창 유지
            m_IsPlaying = true;
            while (m_IsPlaying)
            {
                yield return null;
            }

            // 초기화
            NGUITools.DestroyChildren(m_Grid.transform);
            m_Grid.Reposition();
        }


        if (m_CallBack != null)
            m_CallBack();

        NGUITools.Destroy(SelfObject);
    }


    public void OnClickOk()
    {
        m_IsPlaying = false;
    }


    private void Show(List<ItemInstanceInfo> itemInstanceInfoList)
    {
        m_GridItemList.Clear();

        // 개수가 11개 이상이면 LIMIT_SHOW_COUNT 개까지만 표시
        int count = itemInstanceInfoList.Count < LIMIT_SHOW_COUNT ? itemInstanceInfoList.Count : LIMIT_SHOW_COUNT;

        for (int i = 0; i < count; i++)
        {
            // 프리팹 추가
            GameObject item = NGUITools.AddChild(m_Grid.gameObject, m_GridItemPrefab);
            if (item == null) // 프리팹 추가 실패
                continue;

            UI_Reward_All_Recive_GridItem_EventHandler gridItem = item.GetComponent<UI_Reward_All_Recive_GridItem_EventHandler>();
            if (gridItem == null)
                continue;

            // 초기화
            gridItem.Init(itemInstanceInfoList[i]);
            // Entries start hidden so ShowGridItem can turn them on one at a time, each followed
            // by an m_IntervalTime pause.
            item.SetActive(false);

            m_GridItemList.Add(gridItem);
        }

        m_Grid.Reposition();

        // 보여진 아이템들은 제거
        itemInstanceInfoList.RemoveRange(0, count);
    }

    private IEnumerator ShowGridItem()
    {
        for (int i = 0; i < m_GridItemList.Count; ++i)
        {
            m_GridItemList[i].gameObject.SetActive(true);
            HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.Post_Get_All_Open_Each.ToString());

            yield return new WaitForSeconds(m_IntervalTime);
        }
    }
}
