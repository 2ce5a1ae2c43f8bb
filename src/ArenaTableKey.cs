/// <summary>The tables of the arena data file; each name is a top-level key (ArenaTemplateManager).</summary>
public enum ArenaTableKey
{
    ARENA_INFO = 0,
    ARENA_UI_INFO,
    ARENA_FACTOR_TABLE,
    ARENA_MATCH_LIST_TEMPLATE,
    ARENA_SETTING,
    ARENA_DEFENCE_TOWER_INIT_INFO,
}
