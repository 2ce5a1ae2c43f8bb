/**
 * 클래스의 멤버 변수는 변경하기 편하도록 Pulic으로 만든다.
 * **DailyOpened가 변경 될 때는 GlobalDailyOpened도 변경되어야 됨**
 */
public class CheatConditionData
{
    /// <summary>
    /// Shared by all instances. SetData overwrites it every time it is called on any instance.
    /// </summary>
    public static bool GlobalDailyOpened;
    public bool DailyOpened;

    public void SetData(bool globalDailyOpened, bool dailyOpened)
    {
        GlobalDailyOpened = globalDailyOpened;
        DailyOpened =       dailyOpened;
    }
}
