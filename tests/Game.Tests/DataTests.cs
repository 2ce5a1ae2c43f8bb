using SimpleJSON;
using Xunit;

/// <summary>
/// The table rules that jobs read: a character's level from its exp (CHARACTER_LEVELUP_TABLE, read by
/// LevelupTable), the price of a fast-clear reset by how many were bought today (RECOVERY_GROW_TABLE,
/// read by BuyGrowTableManager), and the fallbacks of rows that are parsed from a table's JSON
/// (stamina cap by user level, revive cost by revive count).
/// </summary>
public class DataTests
{
    [Fact]
    public void TheLevelupTableLoadsFromTheDataFolderAndGivesTheLevelOfAnExp()
    {
        LevelData level = BaseManager<LevelupTable>.Instance.GetLevelData("HERO");
        Assert.NotNull(level);
        Assert.Null(BaseManager<LevelupTable>.Instance.GetLevelData("NO_SUCH_TABLE"));
        Assert.Null(BaseManager<LevelupTable>.Instance.GetLevelData(null));

        // The highest level whose exp is reached: 299 is still level 2, 300 is level 3.
        Assert.Equal(1, level.GetLevel(0));
        Assert.Equal(2, level.GetLevel(100));
        Assert.Equal(2, level.GetLevel(299));
        Assert.Equal(3, level.GetLevel(300));
        Assert.Equal(5, level.GetLevel(999999));
        Assert.Equal(5, level.GetMaxLavel());
        Assert.True(level.IsMaxLevel(5));

        // What is left to the next level; nothing at the top.
        Assert.Equal(50, level.GetNextLevelRestExp(250));
        Assert.Equal(0, level.GetNextLevelRestExp(1000));
        Assert.Equal(300, level.GetNextLevelRestExpByLevel(3));
        Assert.Equal(long.MaxValue, level.GetNextLevelRestExpByLevel(5));
        Assert.Equal(-1, level.GetExp(6));
    }

    [Fact]
    public void AFastClearResetCostsByTheCountBoughtAndPastTheLastRowCostsLikeIt()
    {
        BuyGrowTable price = BaseManager<BuyGrowTableManager>.Instance.GetBuyGrow("FAST_CLEAR_RESET");
        Assert.NotNull(price);

        // The first reset of the day is bought at count 0.
        Assert.Equal(1001, price.GetWealthTID(0));
        Assert.Equal(10, price.GetWealthCount(0));
        Assert.Equal(40, price.GetWealthCount(2));
        Assert.Equal(40, price.GetWealthCount(7));
        Assert.Equal(0, price.GetWealthCount(-1));
    }

    [Fact]
    public void RowsParsedFromATableFallBackAsTheirJobsExpect()
    {
        // Stamina cap by user level: above the last row the last one holds, a level between rows
        // takes the lowest row, and an empty table says -1.
        JSONArray rows = JSON.Parse(
            "[{\"GROW_FACTOR_VALUE\":1,\"GROW_COUNT\":50,\"RECOVERY_AMOUNT\":1}," +
            " {\"GROW_FACTOR_VALUE\":10,\"GROW_COUNT\":60,\"RECOVERY_AMOUNT\":2}," +
            " {\"GROW_FACTOR_VALUE\":20,\"GROW_COUNT\":70,\"RECOVERY_AMOUNT\":3}]").AsArray;
        DailyGrowTemplate stamina = new DailyGrowTemplate(default(eDailyItemGrowFactorType), 7, rows);
        Assert.Equal(60, stamina.GetGrowCount(10));
        Assert.Equal(70, stamina.GetGrowCount(35));
        Assert.Equal(50, stamina.GetGrowCount(15));
        Assert.Equal(50, stamina.GetGrowCount(int.MinValue));
        Assert.Equal(50, stamina.GetDefaultCount());
        Assert.Equal(3, stamina.GetRecoveryAmount(99));
        Assert.Equal(-1, new DailyGrowTemplate(default(eDailyItemGrowFactorType), 8, new JSONArray()).GetGrowCount(1));

        // Revive cost by revive count: a count with no row is no revive and costs nothing.
        StageRevivalData revival = new StageRevivalData();
        Assert.True(revival.LoadData("STAGE", JSON.Parse(
            "[{\"REVIVAL_COUNT\":1,\"REVIVAL_ITEM\":1001,\"REVIVAL_ITEM_COUNT\":30}," +
            " {\"REVIVAL_COUNT\":2,\"REVIVAL_ITEM\":1001,\"REVIVAL_ITEM_COUNT\":60}]").AsArray));
        Assert.False(revival.LoadData(string.Empty, new JSONArray()));
        Assert.True(revival.IsValidRevival(2));
        Assert.Equal(60, revival.GetRevivalCostItemCount(2));
        Assert.False(revival.IsValidRevival(3));
        Assert.Equal(0, revival.GetRevivalCostItemID(3));
        Assert.Equal(2, revival.GetRevivalCount());
    }
}
