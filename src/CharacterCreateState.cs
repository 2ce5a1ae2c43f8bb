/*
 * Character-creation state. After the scene loads, it builds three preview characters and waits
 * until all of their parts have loaded. It then selects the first character with default parts and
 * builds the UI, with the effect pool switched off. SetParam records which state led here;
 * EndState clears the popup stack, switches pooling back on and resets that record.
 */
using System.Collections.Generic;
using uLink;
using SimpleJSON;
using UnityEngine;
using System.Collections;



public class CharacterCreateState : BaseState
{
    eStateType m_PrevStateType;

    public CharacterCreateState()
    {

    }

    /// <summary>
    /// Reads E_STATE_TYPE_NONE after EndState.
    /// </summary>
    public eStateType PREV_STATE_TYPE { get { return m_PrevStateType; } }

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_CHARACTER_CREATE;
    }


    protected override IEnumerator _SceneLoadComplete()
    {
        yield return null;
        
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0f, 0.5f));
        // Pooling stays off for the whole state; EndState turns it back on.
        BaseManager<EffectPoolManager>.Instance.POOL_ON = false;

        // 모델 생성
        HaObject keiHaObject = CharacterCreateEventHandler.INSTANCE.MakeCharacter(eCharacterCreateSelectType.KEI);
        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.85f);

        HaObject ireneHaObject = CharacterCreateEventHandler.INSTANCE.MakeCharacter(eCharacterCreateSelectType.IRENE);
        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.9f);

        HaObject leahHaObject = CharacterCreateEventHandler.INSTANCE.MakeCharacter(eCharacterCreateSelectType.LEAH);
        BaseManager<UIManager>.Instance.SetLoadingUIValue(0.95f);


        yield return null;
        yield return null;
        // Checked once per frame with no time limit, so the UI is built only after all three
        // characters report their parts loaded.
        while (keiHaObject.CompletePartsLoaded == false || ireneHaObject.CompletePartsLoaded == false || leahHaObject.CompletePartsLoaded == false)
        {
            yield return null;
        }

        // 현재 선택된 캐릭터 셋팅
        CharacterCreateEventHandler.INSTANCE.SelectCharacter(eCharacterCreateSelectType.KEI, eCharacterCreatePartsType.DEFAULT);
        CharacterCreateEventHandler.INSTANCE.MakeUI();

        BaseManager<UIManager>.Instance.SetLoadingUIValue(1.0f);

        yield break;
    }

    public override void SetParam(object[] param)
    {
        if (param != null && param.Length > 0)
        {
            // param[0] must be a boxed eStateType or its underlying type, or the cast throws. A
            // null or empty array keeps the previous value.
            m_PrevStateType = (eStateType)param[0];
        }
    }

    public override void StartState()
    {
        base.StartState();

        BaseManager<UIManager>.Instance.ShowPopupUI();
    }

    public override void EndState()
    {
        // POPUP UNLOCK
        BaseManager<UIManager>.Instance.ClearStackUI(true);

        BaseManager<EffectPoolManager>.Instance.POOL_ON = true;


        m_PrevStateType = eStateType.E_STATE_TYPE_NONE;
    }

    public override bool UpdateState()
    {
        return true;
    }

}
