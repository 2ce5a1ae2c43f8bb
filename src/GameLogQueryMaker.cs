/*
 * Keeps one GameLogQueryStringBuilder per log type, all created up front, so callers can collect
 * rows for several log tables side by side and later take each table's finished batch INSERT text.
 * Reading a batch through GetCompletedQueryString normally resets that builder, so each batch is
 * handed out once.
 */
using System;
using System.Collections.Generic;

public class GameLogQueryMaker
{
    private Dictionary<eGameLogType, GameLogQueryStringBuilder> m_gameLogQueryBuilderDic = new Dictionary<eGameLogType, GameLogQueryStringBuilder>();

    public GameLogQueryMaker()
    {
        var values = Enum.GetValues(typeof(eGameLogType));
        // Every member of eGameLogType gets its own builder, so the lookups below only miss for
        // values outside the enum.
        foreach (eGameLogType value in values)
        {
            var builder = new GameLogQueryStringBuilder(value);
            m_gameLogQueryBuilderDic.Add(value, builder);
        }
    }

    public void InitializeAll()
    {
        foreach (var builder in m_gameLogQueryBuilderDic.Values)
        {
            builder.Initialize();
        }
    }

    public void Initialize(eGameLogType gameLogType)
    {
        if (!m_gameLogQueryBuilderDic.ContainsKey(gameLogType)) { return; }
        m_gameLogQueryBuilderDic[gameLogType].Initialize();
    }

    public string GetCompletedQueryString(eGameLogType gameLogType, bool bInit = true)
    {
        var completedQueryString = string.Empty;
        if (!m_gameLogQueryBuilderDic.ContainsKey(gameLogType)) { return completedQueryString; }

        var queryBuilder = m_gameLogQueryBuilderDic[gameLogType];
        // If nothing was added since the last reset, this returns an empty string and leaves the
        // builder as it is.
        if (queryBuilder == null || queryBuilder.InsertCount == 0) { return completedQueryString; }

        completedQueryString = queryBuilder.GetQueryString();
        // Pass bInit as false to read the text without discarding the rows already collected.
        if (bInit) { queryBuilder.Initialize(); }
        return completedQueryString;
    }

    public GameLogQueryStringBuilder GetQueryStringBuilder(eGameLogType gameLogType)
    {
        if (!m_gameLogQueryBuilderDic.ContainsKey(gameLogType)) { return null; }
        return m_gameLogQueryBuilderDic[gameLogType];
    }
}
