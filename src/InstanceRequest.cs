/*
 * Asks for an instance server end point for one stage template. ServerFinder creates it and
 * completes it with MakeDone once an end point is known; callers wait on it and then read the end
 * point.
 */
using System.Net;

public class InstanceRequest : RequestBase
{
    //////////////////////////////////////////////////////////////////////////
    // 생성자 / 파괴자

    public InstanceRequest(ServerFinder Owner, StageBaseTemplateData stageTemplate)
        : base(Owner)
    {
        STAGE_TEMPLATE = stageTemplate;
    }

    //////////////////////////////////////////////////////////////////////////
    // 프로퍼티

    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get;
        private set;
    }

    public string ZONE_ID
    {
        get
        {
            if (STAGE_TEMPLATE != null)
            {
                // The zone key is the text form of CAMP_INDEX, so all templates with the same
                // CAMP_INDEX map to one zone and can share an instance.
                return STAGE_TEMPLATE.CAMP_INDEX.ToString("F");
            }
            return string.Empty;
        }
    }

    public int MAX_USER
    {
        get
        {
            if (STAGE_TEMPLATE != null)
            {
                return STAGE_TEMPLATE.MAX_USER;
            }
            // Without a template the request reports one user.
            return 1;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 맴버 함수

    public void MakeDone(IPEndPoint instanceServerEndPoint)
    {
        // MakeDoneBase marks the request done and drops it from the owner's pending list. Waiters
        // resume only on a later frame, so the end point stored next is in place before they read
        // it.
        MakeDoneBase();

        m_InstanceServerEndPoint = instanceServerEndPoint;
    }

    public IPEndPoint GetInstanceServerEndPoint()
    {
        // Throws if called before MakeDone.
        AssertDone();

        return m_InstanceServerEndPoint;
    }

    //////////////////////////////////////////////////////////////////////////
    // 오버라이드 함수

    protected override string MembersToString()
    {
        return StringUtils.Append("ZoneID : ", ZONE_ID);
    }

    //////////////////////////////////////////////////////////////////////////
    // 멤버 변수

    IPEndPoint m_InstanceServerEndPoint;
}
