/*
 * Fade styles: DEFAULT is 0 and SPRITE_CHENCHEN is 1; MAX is 2, one past the last style.
 */
using UnityEngine;

public enum eFadeType
{
	DEFAULT = 0,
	SPRITE_CHENCHEN,
	MAX,
}
