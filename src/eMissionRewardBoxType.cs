/*
 * A mission reward box shows either an item or a secret reward.
 */
using UnityEngine;

public enum eMissionRewardBoxType
{
    E_REWARD_BOX_ITEM,
    E_REWARD_BOX_SECRET,
}
