/*
 * Base condition whose Check always returns false; subclasses override it.
 */
using UnityEngine;

public class ConditionChecker : MonoBehaviour
{
	public virtual bool Check()
	{
		return false;
	}
}
