/*
 * Pairs values 0 to 3 with SpriteAttribute entries whose first argument is "Commons_Icons"; each
 * nonzero member's second argument repeats its own name.
 */
using UnityEngine;

public enum eMasterTypeSoulBackString
{
    [SpriteAttribute("Commons_Icons", "")]
    None = 0,
    [SpriteAttribute("Commons_Icons", "Ui_Icon_Item_Stone_Fire")]
    Ui_Icon_Item_Stone_Fire = 1,
    [SpriteAttribute("Commons_Icons", "Ui_Icon_Item_Stone_Water")]
    Ui_Icon_Item_Stone_Water = 2,
    [SpriteAttribute("Commons_Icons", "Ui_Icon_Item_Stone_Nature")]
    Ui_Icon_Item_Stone_Nature = 3,
}
