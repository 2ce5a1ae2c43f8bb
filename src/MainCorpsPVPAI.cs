/*
 * Paused at initialization, because InitAI sets Pause without calling the base InitAI.
 */
using UnityEngine;

public class MainCorpsPVPAI : MainCharacterAI
{
	public override void InitAI ()
	{
		Pause = true;
	}
}
