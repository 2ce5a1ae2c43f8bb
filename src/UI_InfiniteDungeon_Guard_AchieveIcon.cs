/*
 * Shows an achievement rating as a row of icons: OnEnable resets every icon to the grayscale
 * atlas, and SetAchieve colors the first Rate icons and grays the rest.
 */
using UnityEngine;

public class UI_InfiniteDungeon_Guard_AchieveIcon : CacheObject
{
    [SerializeField]
    UIAtlas     m_ColorAtlas;

    [SerializeField]
    UIAtlas     m_GrayScaleAtlas;

    [SerializeField]
    UISprite[]  m_arrAchieveIcon;
    
    void OnEnable()
    {
        if(m_arrAchieveIcon == null)
            return;
        
        for(int i = 0; i < m_arrAchieveIcon.Length; ++i)
        {
            if(m_arrAchieveIcon[i]== null)
                continue;

            m_arrAchieveIcon[i].atlas = m_GrayScaleAtlas;
        }
    }

    public void SetAchieve(int Rate)
    {
        if(m_arrAchieveIcon == null)
            return;

        for(int i = 0; i < m_arrAchieveIcon.Length; ++i)
        {
            if(m_arrAchieveIcon[i] == null)
                continue;

            // Icon i is colored when i < Rate; with Rate 2 and three icons, indexes 0 and 1 are
            // colored and index 2 is gray. A Rate of 0 or less grays all of them.
            if(Rate - 1 >= i)
            {
                m_arrAchieveIcon[i].atlas = m_ColorAtlas;
            }
            else
            {
                m_arrAchieveIcon[i].atlas = m_GrayScaleAtlas;
            }
        }
    }
}
