/*
 * Decides at run time whether the current movie action scene keeps going, based on the player's
 * selected tree index or the main character's template ID. A mismatch calls SetEndMovieActionScene
 * on the scene instead of ending this step. A match, MAX, or any other value ends just this step
 * with EndMovieAction.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_NEXT_MOVIE_ACTION_SCENE")]
public class MovieAction_NEXT_MOVIE_ACTION_SCENE : MovieAction_Base
{
    /// <summary>
    /// 시네마틱 전환 기준 타입
    /// </summary>
    public enum eCheckState
    {
        TREE_INDEX,
        CHARACTER_TEMPLATE_ID,
        MAX,
    }

    /// <summary>
    /// 시네마틱 전환 기준 타입 기본 설정 eCheckState.MAX
    /// </summary>
    public eCheckState m_eCheckState = eCheckState.MAX;

    /// <summary>
    /// 시네마틱 전환 TreeIndex m_eCheckState = eCheckState.TREE_INDEX 일때만 사용
    /// </summary>
    public int m_ChracterTreeIndex = -1;

    /// <summary>
    /// 시네마틱 전환 CharacterTemplateID m_eCheckState = eCheckState.CHARACTER_TEMPLATE_ID 일때만 사용
    /// </summary>
    public int m_CharacterTemplateID = -1;

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        CheckState();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }
    void CheckState()
    {
        switch (m_eCheckState)
        {
            case eCheckState.CHARACTER_TEMPLATE_ID:
                {
                    HaObject m_MainObject = BaseManager<CharacterManager>.Instance.MainCharacter;

                    // With no main character the check counts as a mismatch and the scene is
                    // ended.
                    if (m_MainObject != null)
                    {
                        // For example, with m_CharacterTemplateID 5 and a main character of
                        // template 7 the scene is ended; with template 5 only this step ends.
                        if (m_MainObject.CharacterTemplateID != m_CharacterTemplateID)
                        {
                            m_CurMovieActionScene.SetEndMovieActionScene();
                        }
                        else
                        {
                            EndMovieAction();
                        }
                    }
                    else
                    {
                        m_CurMovieActionScene.SetEndMovieActionScene();
                    }
                }
                break;
            // MAX, the default, performs no check and simply ends this step.
            case eCheckState.MAX:
                EndMovieAction();
                break;
            case eCheckState.TREE_INDEX:
                {
                    int m_TreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                    // The default m_ChracterTreeIndex of -1 ends the scene unless the user's
                    // SelectTreeIndex is also -1.
                    if (m_TreeIndex != m_ChracterTreeIndex)
                    {
                        m_CurMovieActionScene.SetEndMovieActionScene();
                    }
                    else
                    {
                        EndMovieAction();
                    }
                }
                break;
            default:
                EndMovieAction();
                break;
        }
    }
}
