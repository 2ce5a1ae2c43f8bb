/*
 * Button string keys valued 0 to 2, visible only inside this assembly since the enum is internal.
 */
using UnityEngine;

internal enum eEnhanceButtonString
{
	Ui_All_Button_A_1 = 0,
	Ui_All_Button_A_1_off,
	Ui_All_Button_A_2
}
