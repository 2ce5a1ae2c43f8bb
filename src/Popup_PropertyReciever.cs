/*
 * Shows a receiver icon for the popup's character from its passive skills, but only while the
 * companion initiator object is inactive. UpdateComponent hides the tip and this object and defers
 * to UpdateOnInitiator. It then reads the parent Popup_BaseInformation and hands the PASSIVE skill
 * ids to UpdateProperty. That method asks GetState for each id and shows the receiver and effect
 * sprites for the first nonzero state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Popup_PropertyReciever : iPopupSystem
{
    [SerializeField] private UISprite m_spriteIcon;

    [SerializeField] private GameObject m_objPropertyInitiator;

    [SerializeField] private UISprite m_spriteEffectIcon;
    [SerializeField] private GameObject m_objReceiverTip;

    public override void UpdateComponent()
    {
        m_objReceiverTip.SetActive(false);

        base.gameObject.SetActive(false);

        if (true == UpdateOnInitiator())
            return;

        if (m_spriteIcon == null)
            return;

        if (m_objReceiverTip == null)
            return;

        if (m_spriteEffectIcon == null)
            return;

        CharacterInstanceData oCharacterInstanceData = null;

        Popup_BaseInformation oPopBase = base.gameObject.GetComponentInParent<Popup_BaseInformation>();
        if (oPopBase == null)
            return;

        //캐릭터 기본정보 가져오기
        oCharacterInstanceData = oPopBase.CHARACTER_INSTANCE_DATA;

        if (oCharacterInstanceData == null)
            return;

        List<string> listStr = GetSkillArray(oCharacterInstanceData, eCharacterSkillProperty.PASSIVE);

        UpdateProperty(listStr);
    }

    /// <summary>
    /// Entries that fail to parse or parse to 0 are skipped. The first skill with a nonzero state
    /// sets the sprites and ends the loop, so later passives cannot override it.
    /// </summary>
    private void UpdateProperty(List<string> listStrSkillIndex)
    {
        foreach (string strSkillIndex in listStrSkillIndex)
        {
            int nSkillIndex = 0;

            int.TryParse(strSkillIndex, out nSkillIndex);
            if (nSkillIndex == 0)
                continue;

            int nState = GetState(nSkillIndex);

            if (nState != 0)
            {
                base.gameObject.SetActive(true);

                string szIcon = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Receiver(nState);
                m_spriteIcon.spriteName = szIcon;

                m_objReceiverTip.SetActive(true);

                string szEffectIcon = BaseManager<GameSetting>.Instance.GetInvokeSkillIcon_Result(nState);
                m_spriteEffectIcon.spriteName = szEffectIcon;

                return;
            }
        }
    }

    private int GetState(int nSkillIndex)
    {
        return 0;
    }

    /// <summary>
    /// Returns true when the initiator object exists and is active, which makes UpdateComponent
    /// stop with this object hidden. A missing initiator reference never blocks the receiver.
    /// </summary>
    private bool UpdateOnInitiator()
    {
        if (m_objPropertyInitiator == null)
            return false;

        if (m_objPropertyInitiator.activeSelf == true)
        {
            base.gameObject.SetActive(false);
            return true;
        }

        return false;
    }
}
