/// <summary>The tables of the contents init file; each name is a top-level key (ContentsTemplateManager).</summary>
public enum ContentsTableKey
{
    CONTENTS_INIT_TEMPLATE = 0,
    ARENA_RANKING = 1,
    WORLD_BOSS_SEASON_RANKING = 2,
}
