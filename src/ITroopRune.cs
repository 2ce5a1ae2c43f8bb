/// <summary>
/// A part of the rune window (inventory, slots, stat info, compound, rank-up, sell) that rune grid
/// items report to: the window that holds it and the character whose runes it shows.
/// </summary>
public interface ITroopRune
{
    Troop_Rune_EventHandler PARENT_HANDLER { get; }

    CharacterInstanceData CHARACTER_INST_DATA { get; }
}
