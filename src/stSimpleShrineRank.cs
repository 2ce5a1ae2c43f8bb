/*
 * Holds the three labels of a compact shrine ranking entry and fills them from one member. SetData
 * always clears the labels first, so an entry whose member is null or not of type Member stays
 * blank instead of keeping old text.
 */
using UnityEngine;


[System.Serializable]
struct stSimpleShrineRank
{
    #region Member Fields

    [SerializeField] public UILabel RankNum;
    [SerializeField] public UILabel UserName;
    [SerializeField] public UILabel PointAmount;

    #endregion
    //------------------------------------------------------------------------------
    #region Public Methods

    public void Init()
    {
        // Each label is blanked on its own, so a missing label does not stop the others from being
        // cleared.
        if(RankNum != null)
        {
            RankNum.text = string.Empty;
        }

        if(UserName != null)
        {
            UserName.text = string.Empty;
        }

        if(PointAmount != null)
        {
            PointAmount.text = string.Empty;
        }
    }

    public void SetData(GuildMemberData memData, int rankIdx)
    {
        Init();

        // 요청이 들어 왔을 때 memData는 이상이 없지만, 반환 목록은 Member가 아닐 수도 있다.
        if (memData == null || memData.MemberType != eGuildMemberType.Member)
        {
            return;
        }

        if(RankNum != null)
        {
            // The rank is one-based with a trailing dot, so index 2 shows as "3.".
            RankNum.text = string.Format("{0}.", rankIdx + 1);
        }

        if(UserName != null)
        {
            UserName.text = memData.RepresentInfo.VIEW_NICKNAME;
        }

        if(PointAmount != null)
        {
            PointAmount.text = memData.ShrinePoint.ToString("n0");
        }
    }
    #endregion
    //------------------------------------------------------------------------------
}
