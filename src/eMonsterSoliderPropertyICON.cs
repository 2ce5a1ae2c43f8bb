/*
 * Each icon value packs two parts. The hundreds digit is the role (1 attack, 2 defense, 3 range, 4
 * support) and the ones digit is the element (1 fire, 2 water, 3 nature), so 302 is range water.
 */
using UnityEngine;

public enum eMonsterSoliderPropertyICON
{
    Ui_Common_Etc_Property_Attack_Fire = 101,
    Ui_Common_Etc_Property_Attack_Water = 102,
    Ui_Common_Etc_Property_Attack_Nature = 103,

    Ui_Common_Etc_Property_Defense_Fire = 201,
    Ui_Common_Etc_Property_Defense_Water = 202,
    Ui_Common_Etc_Property_Defense_Nature = 203,

    Ui_Common_Etc_Property_Range_Fire = 301,
    Ui_Common_Etc_Property_Range_Water = 302,
    Ui_Common_Etc_Property_Range_Nature = 303,

    Ui_Common_Etc_Property_Support_Fire = 401,
    Ui_Common_Etc_Property_Support_Water = 402,
    Ui_Common_Etc_Property_Support_Nature = 403,
}
