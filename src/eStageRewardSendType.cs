/// <summary>
/// Two stage reward destinations: INVENTORY = 0 and POSTBOX = 1.
/// </summary>
public enum eStageRewardSendType
{
    E_STAGE_REWARD_SEND_TYPE_INVENTORY,
    E_STAGE_REWARD_SEND_TYPE_POSTBOX
}
