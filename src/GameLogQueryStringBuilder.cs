/*
 * Accumulates rows for one log table as the text of a single multi-row INSERT statement. The
 * header names the table after the log type and lists the columns from the names of the matching
 * column enum, in declaration order. Each AddValue appends one parenthesised row ending in a
 * comma, and GetQueryString swaps that last comma for a semicolon.
 */
using System;
using System.Text;

public class GameLogQueryStringBuilder
{
    private const string QueryStartPrefixFormat = "INSERT INTO {0} {1} VALUES\n";
    private const string QueryValueFormat = "({0}),\n";

    public readonly eGameLogType GameLogType;
    public int InsertCount { get; private set; }
    private StringBuilder m_queryStringBuilder = new StringBuilder();

    public GameLogQueryStringBuilder(eGameLogType gameLogType)
    {
        GameLogType = gameLogType;
        Initialize();
    }

    /// <summary>
    /// A log type not listed here has no column enum, which leaves the column list in the header
    /// empty.
    /// </summary>
    private static Type GetColumnType(eGameLogType gameLogType)
    {
        switch (gameLogType)
        {
            case eGameLogType.ConnectLog: { return typeof(eConnectLogColumn); }
            case eGameLogType.GoodsLog: { return typeof(eGoodsLogColumn); }
            case eGameLogType.ItemLog: { return typeof(eItemLogColumn); }
            case eGameLogType.EnchantLog: { return typeof(eEnchantLogColumn); }
            case eGameLogType.HeroLog: { return typeof(eHeroLogColumn); }
            case eGameLogType.MasterLog: { return typeof(eMasterLogColumn); }
            case eGameLogType.StoryLog: { return typeof(eStoryLogColumn); }
            case eGameLogType.ChallengeLog: { return typeof(eChallengeLogColumn); }
            case eGameLogType.ArenaLog: { return typeof(eArenaLogColumn); }
            case eGameLogType.RaidLog: { return typeof(eRaidLogColumn); }
            case eGameLogType.WBossLog: { return typeof(eWBossLogColumn); }
            case eGameLogType.QuestLog: { return typeof(eQuestLogColumn); }
            case eGameLogType.MailLog: { return typeof(eMailLogColumn); }
            case eGameLogType.SocialLog: { return typeof(eSocialLogColumn); }
            case eGameLogType.BillingLog: { return typeof(eBillingLogColumn); }
        }
        return null;
    }

    private static string GetColumnString(eGameLogType gameLogType)
    {
        var type = GetColumnType(gameLogType);
        if (type == null) { return string.Empty; }

        var stringBuilder = new StringBuilder("(");

        var names = Enum.GetNames(type);
        for (int i = 0; i < names.Length; i++)
        {
            stringBuilder.Append(names[i]);
            stringBuilder.Append(",");
        }

        // For column names A and B the text "(A,B," becomes "(A,B)".
        return ReplaceLastComma(stringBuilder, ")");
    }

    public static string ReplaceLastComma(StringBuilder stringBuilder, string replaceValue)
    {
        if (stringBuilder.Length == 0) { return string.Empty; }
        // Only the last two characters are searched, which covers both "B," and ",\n"; commas
        // earlier in the text, including those inside rows, stay untouched.
        int startPos = Math.Max(0, stringBuilder.Length - 2);
        return stringBuilder.Replace(",", replaceValue, startPos, stringBuilder.Length - startPos).ToString();
    }

    public void Initialize()
    {
        // Clears the rows and writes a fresh header. The constructor calls this too, so a builder
        // always holds a header.
        m_queryStringBuilder.Length = 0;
        m_queryStringBuilder.AppendFormat(QueryStartPrefixFormat, GameLogType.ToString(), GetColumnString(GameLogType));
        InsertCount = 0;
    }

    public void AddValue(string value)
    {
        if (string.IsNullOrEmpty(value)) { return; }
        // The value goes verbatim between the parentheses, so it must already be the
        // comma-separated column values in header order; for example, 1,'a' becomes (1,'a'),\n.
        m_queryStringBuilder.AppendFormat(QueryValueFormat, value);
        ++InsertCount;
    }

    public string GetQueryString()
    {
        if (InsertCount == 0) { return string.Empty; }
        // Works on a copy, so the held text keeps its trailing comma and more rows can still be
        // appended; two rows end as (1,'a'),\n(2,'b');\n.
        return ReplaceLastComma(new StringBuilder(m_queryStringBuilder.ToString()), ";");
    }
}
