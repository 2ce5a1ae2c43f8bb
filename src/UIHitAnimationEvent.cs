using UnityEngine;

/// <summary>
/// The boss bar's hit animation (UI_Boss_GoldDungeon): an animated UI element whose played state
/// returns to idle when it ends.
/// </summary>
public class UIHitAnimationEvent : BaseUIAnimation
{
}
