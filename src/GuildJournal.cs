/*
 * Plain record for one guild journal line: its type, subject name, two integer values and time.
 * InitData resets every field, including Index.
 */
using UnityEngine;
using System;
public class GuildJournal
{
    public int Index;
    public eGuildJournalType Type;
    public string SubjectName;
    public int Data_0;
    public int Data_1;
    public DateTime Time;

    public GuildJournal()
    {
    }

    public void InitData()
    {
        Type = eGuildJournalType.None;
        SubjectName = string.Empty;
        Data_0 = 0;
        Data_1 = 0;
        Time = DateTime.MinValue;
        Index = 0;
    }
}
