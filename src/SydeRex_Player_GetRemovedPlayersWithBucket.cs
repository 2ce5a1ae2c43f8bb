/*
 * Pages through removed players for one dayTimeSlot in buckets: SetBodyData validates and writes
 * the first query, and SetNextBucketFrom replaces bucketFrom with the response's nextBucket until
 * that value is 0.
 */
using System;

public class SydeRex_Player_GetRemovedPlayersWithBucket : SydeRexBase
{
    /// <summary>
    /// Twenty-eight days expressed in ticks, 24,192,000,000,000.
    /// </summary>
    public static readonly long RequestDateLimit = new TimeSpan(28, 0, 0, 0).Ticks;
    public static readonly int MaxSize = 200;
    private int CurrentBucketFrom { get; set; }

    /// <summary>
    /// 헤더정보 설정
    /// bucketFrom, size는 required값이지만, nextBucket에서 받은값으로 전달
    /// </summary>
    public bool SetBodyData(long dayTimeSlot, int bucketFrom = 0, int size = 200)
    {
        // bucketFrom must be zero or more and size from 1 to MaxSize; size 250 or a bucketFrom of
        // -1 returns false with the body unchanged.
        if (bucketFrom < 0 || size <= 0 || MaxSize < size)
        {
            return false;
        }

        CurrentBucketFrom = bucketFrom;

        AddBody("dayTimeSlot", dayTimeSlot);
        AddBody("bucketFrom", CurrentBucketFrom);
        AddBody("size", size);

        return true;
    }

    public bool SetNextBucketFrom()
    {
        KGResponse_Player_GetRemovedPlayersWithBucket rs = GetResponse();
        if (rs == null || rs.nextBucket == 0)
        {
            return false;
        }
        // Other body keys are kept, so dayTimeSlot and size carry over to the next call.
        AddBody("bucketFrom", rs.nextBucket);
        return true;
    }
    
    protected override string GetAPIName()
    {
        return "player/getRemovedPlayersWithBucket";
    }
    
    public new KGResponse_Player_GetRemovedPlayersWithBucket GetResponse()
    {
        return m_response as KGResponse_Player_GetRemovedPlayersWithBucket;
    }

    public SydeRex_Player_GetRemovedPlayersWithBucket() : base(false, false)
    {
        // 응답 초기화
        m_response = new KGResponse_Player_GetRemovedPlayersWithBucket();
    }
}
