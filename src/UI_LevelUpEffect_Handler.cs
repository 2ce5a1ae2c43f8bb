/*
 * Plays a one-shot level-up effect. SetData stores the level data, blanks the current-value labels
 * and fills the previous-value labels from localized templates by putting each number in place of
 * '$'. It then sets the animator state to SHOW. The ShowEffect coroutine waits fDelatTime, then
 * starts the pan, position and alpha tweens in three groups 0.1 s apart. It waits until
 * OnEndTween_2 sets isEffectEnd or 5 seconds pass, waits 3 more seconds and destroys the object.
 * OnEndTween_0 and OnEndTween_1 fill in the current level and maximum, so SetData must run before
 * them.
 */
using UnityEngine;
using System.Collections;




public class UI_LevelUPEffect_Handler : MonoBehaviour 
{
    [SerializeField]
    private Animator        m_Animator;
    [SerializeField]
    private TweenAlpha      m_TwnPan;
    [SerializeField]
    private TweenAlpha      m_TwnAlpha_0;
    [SerializeField]
    private TweenAlpha      m_TwnAlpha_1;
    [SerializeField]
    private TweenAlpha      m_TwnAlpha_2;
    [SerializeField]
    private TweenPosition   m_TwnPos_0;
    [SerializeField]
    private TweenPosition   m_TwnPos_1;

    [SerializeField]
    private TweenAlpha      m_DecoTwnAlpha_0;
    [SerializeField]
    private TweenAlpha      m_DecoTwnAlpha_1;

    [SerializeField]
    private UILabel         m_PrselnoVex;
    [SerializeField]
    private UILabel         m_Level;
    [SerializeField]
    private UILabel         m_PrevFirstLine;
    [SerializeField]
    private UILabel         m_FirstLine;
    [SerializeField]
    private UILabel         m_SecondLine;

    /// <summary>
    /// Set only by SetData; OnEndTween_0 and OnEndTween_1 read CurLV and CurMax from it later.
    /// </summary>
    private stLvlEffect     m_Data;

    private bool            isPanShowed = false;
    private bool            isEffectEnd = false;

    /// <summary>
    /// Seconds ShowEffect waits before starting the first tween group; public so it can be tuned
    /// per instance.
    /// </summary>
    public float            fDelatTime = 0.8f;


    public void OnEndTweenPan()
    {
        isPanShowed = true;
    }

    public void SetData(stLvlEffect stData)
    {
        m_Data = stData;

        // Both current-value labels start empty and get their text only when OnEndTween_0 and
        // OnEndTween_1 run.
        if(m_Level != null)
        {
            m_Level.text = string.Empty;
        }

        if(m_FirstLine != null)
        {
            m_FirstLine.text = string.Empty;
        }

        // Prev Level
        if (m_PrselnoVex != null)
        {
            string strToken = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_LEVELUP_EFFECT_0);
            // The same template key is used later in OnEndTween_0 with CurLV, so the previous and
            // new level share one format.
            m_PrselnoVex.text = StringUtils.Replace(strToken, '$', m_Data.PrevLV.ToString());
        }

        // Prev First Line
        if (m_PrevFirstLine != null)
        {
            string strToken = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_LEVELUP_EFFECT_1);
            // Uses the same template as OnEndTween_1, which fills m_FirstLine with CurMax.
            m_PrevFirstLine.text = StringUtils.Replace(strToken, '$', m_Data.PrevMax.ToString());
        }

        // Second Line
        if (m_SecondLine != null)
        {
            string strToken = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_LEVELUP_EFFECT_2);
            m_SecondLine.text = StringUtils.Replace(strToken, '$', m_Data.RecoverVal.ToString());
        }

        // Drives the Animator's "State" integer parameter through a hashed name; m_Animator has no
        // null check, unlike the labels.
        m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eEffectControlState.SHOW);
    }

    private void StartLine(TweenAlpha twnAlpha)
    {
        // A tween left unassigned in the inspector is skipped, so the rest of the sequence still
        // plays.
        if (twnAlpha == null) return;

        // Rewinding before PlayForward makes a replay start from the tween's from value; enabling
        // it lets the tween update again.
        twnAlpha.ResetToBeginning();
        twnAlpha.enabled = true;
        twnAlpha.PlayForward();
    }


    private void StartTweenPosition(TweenPosition twnPos)
    {
        if (twnPos == null) return;

        twnPos.ResetToBeginning();
        twnPos.enabled = true;
        twnPos.PlayForward();
    }

    public void OnEndTween_0()
    {
        if(m_Level != null)
        {
            string strToken = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_LEVELUP_EFFECT_0);
            m_Level.text = StringUtils.Replace(strToken, '$', m_Data.CurLV.ToString());
        }
    }

    public void OnEndTween_1()
    {
        if (m_FirstLine != null)
        {
            string strToken = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_LEVELUP_EFFECT_1);
            m_FirstLine.text = StringUtils.Replace(strToken, '$', m_Data.CurMax.ToString());
        }
    }

    public void OnEndTween_2()
    {
        isEffectEnd = true;
    }

    /// <summary>
    /// Must be started as a coroutine; the calls to WaitForSeconds scale with Time.timeScale.
    /// </summary>
    public IEnumerator ShowEffect()
    {
        yield return new WaitForSeconds(fDelatTime);
        StartLine(m_TwnPan);
        StartTweenPosition(m_TwnPos_0);
        StartLine(m_DecoTwnAlpha_0);
        StartLine(m_TwnAlpha_0);

        yield return new WaitForSeconds(.1f);

        StartTweenPosition(m_TwnPos_1);
        StartLine(m_DecoTwnAlpha_1);
        StartLine(m_TwnAlpha_1);

        yield return new WaitForSeconds(.1f);
     
        StartLine(m_TwnAlpha_2);     

        yield return new WaitForSeconds(.1f);

        float elapsedTime = 0;
        // Timeout guard: if OnEndTween_2 never runs, the loop ends once the summed frame times
        // reach 5 seconds.
        while(!isEffectEnd && elapsedTime < 5)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(3);

        // Destroys the whole GameObject, so each handler instance plays the effect once.
        Destroy(this.gameObject);
    }
}
