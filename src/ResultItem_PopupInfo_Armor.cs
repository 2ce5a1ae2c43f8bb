/*
 * Armor reward popup that uses the base stat and rank option display unchanged.
 */
using UnityEngine;

public class ResultItem_PopupInfo_Armor : ResultItem_PopupInfo_Base
{
}
