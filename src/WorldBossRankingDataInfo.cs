/*
 * Holds one world boss reward tier and resolves its reward package ID and count through the post
 * template found by POST_ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossRankingDataInfo
{
    public int WORLD_BOSS_GRADE;
    public int RANK_LIMIT;
    public List<eRankingData_TypeProperty> TYPE = new List<eRankingData_TypeProperty>();
    public float RATIO_LIMIT = 1000f;
    public string POST_ID = string.Empty;

    /// <summary>
    /// Both properties look up the template on every read. They return an empty ID or a count of 0
    /// when no template matches.
    /// </summary>
    public string PACKAGE_ID
    {
        get
        {
            PostTemplateData postData = BaseManager<PostTemplateManager>.Instance.GetWorldBossPostTemplate(POST_ID);
            if (postData == null)
            {
                return string.Empty;
            }
            return postData.DATA_ID;
        }
    }

    public int PACKAGE_COUNT
    {
        get
        {
            PostTemplateData postData = BaseManager<PostTemplateManager>.Instance.GetWorldBossPostTemplate(POST_ID);
            if (postData == null)
            {
                return 0;
            }
            return postData.DATA_ID_COUNT;
        }
    }
}
