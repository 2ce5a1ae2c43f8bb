/// <summary>
/// Plain data holder that pairs a rush type and a float timer with three object references and a
/// position index, which defaults to 1.
/// </summary>
public class stRushData
{
    public enum eRushType
    {
        E_RUSH_TYPE_NORMAL,             //일반
        E_RUSH_TYPE_SPECIAL,            //닷지 -!!
        E_RUSH_TYPE_ACTIVE_RUSH ,       //닷지 -스킬 사용해서 더 빠르게 이동...
    }

    public eRushType m_RushType;
    public float m_fRestTime;

    public BaseObject m_mainCharacter = null;
    public BaseObject m_rushCharacter = null;
    public BaseObject m_Target = null;
    public int m_nPosIndex = 1;
}
