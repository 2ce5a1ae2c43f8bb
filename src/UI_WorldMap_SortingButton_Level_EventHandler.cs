/*
 * Runs the world-map difficulty dropdown. A tween opens and closes the panel. Choosing an entry
 * while it is open calls WorldMapManager.ChangeGrade through a table indexed by sort type. Only on
 * success is the choice stored, saved per player in PlayerPrefs, and the buttons redrawn with the
 * chosen entry first. On enable the panel snaps shut, the saved type seeds the selection and the
 * current world-map grade is applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_WorldMap_SortingButton_Level_EventHandler : MonoBehaviour
{
    public enum eSortType
    {
        EASY, NORMAL, DIFFICULT, MAX
    }
    #region Members.
    // tween component.
    public TweenPosition m_SortingButtonTweenPosition;
    // SaveType
    const string SAVE_SORTING_NAME = "SortingBUttonSaveType";
    private Func<bool>[] m_arraySortingButtonFunc;
    public eSortingButtonState m_eSortingButtonState = eSortingButtonState.CLOSE;
    // base sorting button data.
    public SortingButtonData m_BaseSortingButtonData = new SortingButtonData();
    public Color[] ColorForDifficulty = new Color[3];
    #endregion // Members.

    #region Properties.    
    public List<SortingButtonData> m_SortingButtonDataList = new List<SortingButtonData>();
    public List<UI_WorldMap_SortingButtonData> m_WorldMapSortingButtonDataList = new List<UI_WorldMap_SortingButtonData>();
    /// <summary>
    /// Keyed by player ID plus a fixed suffix so each player keeps a separate choice; with no saved
    /// value PlayerPrefs.GetInt returns 0, which reads as EASY.
    /// </summary>
    eSortType m_eSaveSortType
    {
        get
        {
            return (eSortType)PlayerPrefs.GetInt(BaseManager<PublisherManager>.Instance.GetPlayerID() + SAVE_SORTING_NAME);
        }
        set
        {
            PlayerPrefs.SetInt(BaseManager<PublisherManager>.Instance.GetPlayerID() + SAVE_SORTING_NAME, (int)value);
        }
    }
    #endregion // Properties.

    #region Public Methods
    public void OnClick_SortingButton(SortingButtonData sortingButtonData)
    {
        // The first click only opens the panel; the next click closes it and applies the clicked
        // entry.
        if (m_eSortingButtonState == eSortingButtonState.CLOSE)
            OpenTween();
        else
        {
            CloseTween();
            Refresh_SortingButton(sortingButtonData);
        }
    }

    public void Init_SortingButton()
    {
        int nCount = Enum.GetValues(typeof(eSortType)).Length;
        // Sized from the enum, so it has four slots; the MAX slot is left null.
        m_arraySortingButtonFunc = new Func<bool>[nCount];
        m_arraySortingButtonFunc[(int)eSortType.EASY] = OnClick_Difficulty_Easy;
        m_arraySortingButtonFunc[(int)eSortType.NORMAL] = OnClick_Difficulty_Normal;
        m_arraySortingButtonFunc[(int)eSortType.DIFFICULT] = OnClick_Difficulty_Hard;
        if (m_SortingButtonDataList.Count == 0 || m_WorldMapSortingButtonDataList.Count == 0)
            return;
        for (int i = 0; i < m_SortingButtonDataList.Count; ++i)
        {
            if (m_SortingButtonDataList[i].m_eSortType == m_eSaveSortType)
            {
                m_BaseSortingButtonData = new SortingButtonData(m_SortingButtonDataList[i]);
                break;
            }
        }
        RefreshSorttingButtonList(m_BaseSortingButtonData);
        // The grade index becomes a list index by subtracting 1, e.g. grade index 2 selects
        // m_SortingButtonDataList[1], and that entry goes through ChangeGrade as a click would.
        Refresh_SortingButton((int)WorldMapManager.Instance.CURRENT_GRADE_INDEX - 1);
    }
    #endregion // Public Methods

    #region Private Methods
    private void Refresh_SortingButton(SortingButtonData sortingButtonData)
    {
        if (m_arraySortingButtonFunc == null || m_arraySortingButtonFunc.Length == 0)
            return;
        // Dispatches by the entry's sort type; if ChangeGrade returns false nothing is stored,
        // saved or redrawn.
        if (m_arraySortingButtonFunc[(int)sortingButtonData.m_eSortType]())
        {
            m_BaseSortingButtonData = new SortingButtonData(sortingButtonData);
            this.m_eSaveSortType = m_BaseSortingButtonData.m_eSortType;
            RefreshSorttingButtonList(m_BaseSortingButtonData);
        }
    }

    public void Refresh_SortingButton(int nIndex)
    {
        if (nIndex >= m_SortingButtonDataList.Count)
            return;
        if (m_SortingButtonDataList[nIndex] == null)
            return;
        Refresh_SortingButton(m_SortingButtonDataList[nIndex]);
    }

    public void RefreshButton()
    {
        RefreshSorttingButtonList(m_BaseSortingButtonData);
    }

    public void RefreshSorttingButtonList(SortingButtonData sortingButtonData)
    {
        var copyingSortButtonDataList = new List<SortingButtonData>(m_SortingButtonDataList);
        for (int i = 0; i < copyingSortButtonDataList.Count; ++i)
        {
            // Drops the entry whose type matches m_BaseSortingButtonData and puts the base entry
            // at the front, e.g. [EASY, NORMAL, DIFFICULT] with base NORMAL becomes [NORMAL, EASY,
            // DIFFICULT].
            if (copyingSortButtonDataList[i].m_eSortType == m_BaseSortingButtonData.m_eSortType)
            {
                copyingSortButtonDataList.RemoveAt(i);
                break;
            }
        }
        copyingSortButtonDataList.Insert(0, m_BaseSortingButtonData);
        // Each UI button i gets entry i, so the copied list needs at least as many entries as
        // there are buttons; the font color is picked by the entry's sort type value.
        for (int i = 0; i < m_WorldMapSortingButtonDataList.Count; ++i)
            m_WorldMapSortingButtonDataList[i].Init(copyingSortButtonDataList[i], ColorForDifficulty[(int)copyingSortButtonDataList[i].m_eSortType]);
    }

    private void OpenTween()
    {
        m_SortingButtonTweenPosition.PlayForward();
        m_eSortingButtonState = eSortingButtonState.OPEN;
    }

    private void CloseTween()
    {
        m_SortingButtonTweenPosition.PlayReverse();
        m_eSortingButtonState = eSortingButtonState.CLOSE;
    }


    private void ResetTween()
    {
        // Jumps straight to the tween's start value without animating, so the panel is shut
        // whenever the object is enabled or disabled.
        m_SortingButtonTweenPosition.value = (m_SortingButtonTweenPosition.from);
        m_eSortingButtonState = eSortingButtonState.CLOSE;
    }
    #endregion // Private Methods

    #region MonoBehaviour Methods
    void OnDisable()
    {
        ResetTween();
    }

    void OnEnable()
    {
        ResetTween();
        Init_SortingButton();
    }
    #endregion // MonoBehaviour Methods

    #region Difficulty

    public bool OnClick_Difficulty_Easy()
    {
        return WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.EASY);
    }
    public bool OnClick_Difficulty_Normal()
    {
        return WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.NORMAL);
    }
    public bool OnClick_Difficulty_Hard()
    {
        return WorldMapManager.Instance.ChangeGrade(eWorldmapGrade.HARD);
    }
    #endregion // Difficulty

    #region Nested Class
    [Serializable]
    public class SortingButtonData
    {
        /// <summary>
        /// Defaults to MAX, which has no handler in the click table.
        /// </summary>
        public eSortType m_eSortType = eSortType.MAX;
        public string m_Name = string.Empty;

        public SortingButtonData()
        {
        }

        /// <summary>
        /// Used wherever data is stored, so the stored object is separate from the source entry.
        /// </summary>
        public SortingButtonData(SortingButtonData sortingButtonData)
        {
            m_eSortType = sortingButtonData.m_eSortType;
            m_Name = sortingButtonData.m_Name;
        }
    }
    #endregion // Nested Class
}
