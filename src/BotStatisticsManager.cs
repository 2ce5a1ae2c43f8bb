/*
 * Serializable data types for bot tuning and measurement. They hold weights for choosing the next
 * state or action, and per-action counters and response times. ActionInfo bundles an action's
 * NetworkManager method name, first-action weight, statistics and follow-up weights.
 */
using System;
using UnityEngine;

[Serializable]
public class NextStateRatio
{
    public eBot_StateType StateType;
    public float Ratio;
}

[Serializable]
public class ActionRatio
{
    public eTCP_MessageType Action;
    public float Ratio;
}

[Serializable]
public class ActionStatistics
{
    private string BotName;

    public eTCP_MessageType Action;
    /// <summary>
    /// Counts sends; SuccessCnt plus FailedCnt counts replies, so the gap is replies still pending
    /// or never received.
    /// </summary>
    public int TotalCnt = 0;
    public int SuccessCnt = 0;
    public int FailedCnt = 0;
    public float MaxResponseTime = 0.0f;
    /// <summary>
    /// Starts at float.MaxValue so the first reply sets it; replies timed 0.4 then 0.2 leave a min
    /// of 0.2 and a max of 0.4.
    /// </summary>
    public float MinResponseTime = float.MaxValue;

    public ActionStatistics(eTCP_MessageType action, string botName = "")
    {
        Action = action;
        BotName = botName;
    }

    public void AddSend()
    {
        ++TotalCnt;
    }
    public void AddRecv(bool bResult, float responseTime)
    {
        if(true == bResult)
        {
            ++SuccessCnt;
        }
        else
        {
            ++FailedCnt;
        }

        MinResponseTime = Mathf.Min(MinResponseTime, responseTime);
        MaxResponseTime = Mathf.Max(MaxResponseTime, responseTime);
    }

    public override string ToString()
    {
        return BotName + "-" + Action;
    }
}

[Serializable]
public class ActionInfo
{
    public string DelegateName;
    public ActionRatio Ratio;

    public ActionStatistics Statistics;

    /// <summary>
    /// When set, this replaces the first-action weights for choosing the action after this one.
    /// </summary>
    public ActionRatio[] NextActionArray;

    public ActionInfo(eTCP_MessageType action, float ratio, string delegateName, string botName = "")
    {
        Ratio = new ActionRatio()
        {
            Action = action,
            Ratio = ratio
        };

        DelegateName = delegateName;
        Statistics = new ActionStatistics(action, botName);
    }
}
