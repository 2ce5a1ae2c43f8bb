/*
 * Fills a troop gauge from two states: before summoning it shows cur/max with a marker at full,
 * during summoning it shows capped progress. Both paths end in SetSprite, which picks the tint and
 * uses the enum name as the sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TroopProgress : MonoBehaviour
{
    [SerializeField]
    private UISprite    m_FillBar;
    [SerializeField]
    private GameObject  m_MaxObject;
    [SerializeField]
    private Color       m_DefaultColor = Color.black;

    //소환되지 않은 상태
    public void SetUnsummonData(float cur,float max, int property)
    {
        if (m_MaxObject != null)
            m_MaxObject.SetActive(false);

        if (m_FillBar != null)
        {
            float setValue = 1f;
            // A zero max, or cur at or above max, leaves the bar full; e.g. cur 3, max 4 gives
            // 0.75.
            if ((max != 0) && (cur < max))
                setValue = cur / max;

            m_FillBar.fillAmount = setValue;
            
            if (setValue >= 1f && m_MaxObject != null)
                m_MaxObject.SetActive(true);
        }

        // 속성
        if (property < 4)
        {
            // Values of 4 or more keep the current sprite and color.
            SetSprite((eMasterGaugeString)property);
        }
    }

    //소환 중
    public void SetSummonData(float progress)
    {
        if (m_FillBar != null)
        {
            // Caps the bar at full, so 1.2 becomes 1.
            if (progress > 1f)
                progress = 1f;

            m_FillBar.fillAmount = progress;
        }

        // 설정된 이미지
        SetSprite(eMasterGaugeString.Ui_Flow_Etc_Bar_f_a);
    }

    ////////////////////////////////////////////////////////////
    // Set Sprite
    public void SetSprite(eMasterGaugeString type)
    {
        if (m_FillBar == null)
            return;

        // Only the summoning sprite takes m_DefaultColor; every other sprite is drawn white.
        if (eMasterGaugeString.Ui_Flow_Etc_Bar_f_a == type)
            m_FillBar.color = m_DefaultColor;
        else
            m_FillBar.color = Color.white;

        if (m_FillBar != null)
            m_FillBar.spriteName = type.ToString();
    }
}
