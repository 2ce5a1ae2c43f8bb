/*
 * Runs the result screen for an emergence raid. Awake works out the damage dealt to the raid boss
 * and stores it in EmergenceRaid_Manager. ProcessResult resets the time scale, waits until the end
 * of the frame and then sends the raid ID and that damage. If the server reports the raid as
 * invalid, PacketComplete shows a message box that leads to stage select. Otherwise it hands the
 * reply to the base class for the victory or lose display.
 */
using System.Collections;
using UnityEngine;

public class GameResult_Emergence_EventHandler : GameResult_Base_EventHandler
{
    protected override void Awake()
    {
        base.Awake();

        BaseObject bossObject = BaseManager<HaObjectManager>.Instance.GetRaidBossMonster();
        // Without a boss whose parent is a HaObject, the damage is left unchanged and SendResult
        // sends whatever the manager already holds.
        if (bossObject != null && bossObject.Parent != null)
        {
            HaObject boss = bossObject.Parent as HaObject;
            if (boss != null)
            {
                int bossStartHp = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidBoss_StartHP;

                stGetCustomData data = new stGetCustomData();

                int bossHp = boss.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, data);
                // Negative HP counts as 0, so damage never exceeds the start HP.
                if (bossHp < 0)
                {
                    bossHp = 0;
                }

                // For example, a start HP of 50000 with 12000 left gives 38000; with -200 left it
                // gives 50000.
                BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidBoss_Damage = bossStartHp - bossHp;
            }
        }

        StartCoroutine(ProcessResult());
    }

    protected override IEnumerator ProcessResult()
    {
        yield return null;
        BaseManager<OptionManager>.Instance.SetTimeScale(1f, true);
        BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;

        yield return new WaitForEndOfFrame();

        SendResult();
    }

    /// <summary>
    /// 결과 패킷 전송
    /// </summary>
    public override void SendResult()
    {
        BaseManager<NetworkManager>.Instance.IsOKDisPopup = true;

        BaseManager<NetworkManager>.Instance.SendEmergenceRaidEnd(
             BaseManager<EmergenceRaid_Manager>.Instance.SelectedEmergenceRaidID,
             BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidBoss_Damage,
             new OnCBMethod(this.PacketComplete));
    }

    public override void PacketComplete(object recvBody)
    {
        //컨텐츠 만료로 실패시 나가기버튼만 활성화
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID)
        {
            stMessageBoxDataInfo msgInfo = new stMessageBoxDataInfo();
            msgInfo.strTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_EMERGENCE_RAID_STAGE_BROKEN_POPUP_TITLE);
            msgInfo.strText = HavanaString.GetCommonString(eHavanaStringKey.STRING_EMERGENCE_RAID_STAGE_BROKEN_POPUP_TOOLTIP);
            msgInfo.OkFunction = this.OnClickStageSelect;
            msgInfo.escCallBack = this.OnClickStageSelect;

            UIMessage uiMessage = new UIMessage();
            uiMessage.SetMessageBoxData(msgInfo);
            BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Gui_MessageBox_OK, uiMessage);

            return;
        }

        base.PacketComplete(recvBody);
    }
}
