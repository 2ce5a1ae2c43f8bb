/*
 * Holds one arena ranking entry's settings and resolves its reward package through the arena post
 * template named by POST_ID. Both package properties repeat the template lookup on every read.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaRankingDataInfo
{
    public string POST_ID = string.Empty;
    public List<eRankingData_TypeProperty> TYPE = new List<eRankingData_TypeProperty>();
    public float SCORE_LIMIT = 1000;
    public int ARENA_GRADE;
    public int RANK_LIMIT;
    public float RESET_SCORE;

    public string PACKAGE_ID
    {
        get
        {
            PostTemplateData templatData = BaseManager<PostTemplateManager>.Instance.GetArenaPostTemplate(POST_ID);
            // A missing template yields an empty ID here and a count of 0 below, rather than null.
            if (templatData == null)
                return string.Empty;
            return templatData.DATA_ID;
        }
    }

    public int PACKAGE_COUNT
    {
        get
        {
            PostTemplateData templatData = BaseManager<PostTemplateManager>.Instance.GetArenaPostTemplate(POST_ID);
            if (templatData == null)
                return 0;
            return templatData.DATA_ID_COUNT;
        }
    }
}
