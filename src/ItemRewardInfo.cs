/*
 * Popup that stores a reward message and shows its item rewards on an ItemResultNode, one
 * dictionary entry per refresh call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemRewardInfo : PopupWindow
{
        [SerializeField] ItemResultNode m_itemResult;

        #region Reward Message

        UIMessage m_rewardMessageQue = new UIMessage();

        #endregion Reward Message

        public UIMessage REWARD_MESSAGE_QUE
        {
            get { return m_rewardMessageQue; }
        }

        /// <summary>
        /// True only when the stored message has reward data with at least one item entry left.
        /// </summary>
        public bool REWARD_MESSAGE_IS_QUEUED
        {
            get
            {
                if (this.REWARD_MESSAGE_QUE.POST_BOX_REWARD_DATA == null)
                    return false;
                if (this.REWARD_MESSAGE_QUE.POST_BOX_REWARD_DATA.m_dicItemRewards.Count == 0)
                    return false;

                return true;
            }
        }



       public void RefreshItemRewardInfo(UIMessage uiMessage)
       {
            if (m_itemResult == null)
                return;
            if (uiMessage.POST_BOX_REWARD_DATA == null)
                return;

            Dictionary<int, int> itemList = uiMessage.POST_BOX_REWARD_DATA.m_dicItemRewards;
            // The message is stored even when its dictionary is empty, in which case
            // REWARD_MESSAGE_IS_QUEUED reports false.
            m_rewardMessageQue = uiMessage;
            foreach (KeyValuePair<int, int> itemKeyValue in itemList)
            {
                m_itemResult.RefreshOnItemCount(itemKeyValue.Key, itemKeyValue.Value);
                // Only the first enumerated entry is shown and removed; breaking right after the
                // removal ends the loop before the enumerator advances over the changed
                // dictionary, which would throw.
                itemList.Remove(itemKeyValue.Key);
                break;
            }
       }
}
