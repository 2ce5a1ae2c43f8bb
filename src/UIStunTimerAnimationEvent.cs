using UnityEngine;

/// <summary>
/// The boss bar's animation held while the boss is stunned (UI_Boss_GoldDungeon): an animated UI
/// element whose played state returns to idle when it ends.
/// </summary>
public class UIStunTimerAnimationEvent : BaseUIAnimation
{
}
