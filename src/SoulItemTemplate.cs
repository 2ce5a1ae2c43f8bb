/*
 * Declares a BaseItemTemplate subtype that adds no members of its own.
 */
using UnityEngine;
using SimpleJSON;

public class SoulItemTemplate : BaseItemTemplate
{
	public SoulItemTemplate()
	{

	}
}
