/*
 * An empty CacheObject subclass whose only member is a constructor that does nothing.
 */
using UnityEngine;

public class TutorialEventHandler : CacheObject
{
	public TutorialEventHandler()
	{
		
	}
}
