/*
 * Runs a coroutine without needing a host MonoBehaviour. Each call creates a new GameObject with a
 * CoroutinerInstance, which runs the enumerator and destroys that object when it finishes. The
 * overloads differ only in how the object is named and whether it is parented.
 */
using System.Collections;
using UnityEngine;

public class Coroutiner
{
	public static Coroutine StartCoroutine(IEnumerator iterationResult)
	{
		// The object name comes from the enumerator's ToString.
		var coroutinerGO = new GameObject("Coroutiner - " + iterationResult.ToString());
		var coroutiner = (CoroutinerInstance)coroutinerGO.AddComponent(typeof(CoroutinerInstance));
		return coroutiner.ProcessWork(iterationResult);
	}

	public static Coroutine StartCoroutine(IEnumerator iterationResult, string name)
	{
		var coroutinerGO = new GameObject("Coroutiner - " + name);
		var coroutiner = (CoroutinerInstance)coroutinerGO.AddComponent(typeof(CoroutinerInstance));
		return coroutiner.ProcessWork(iterationResult);
	}

	public static Coroutine StartCoroutine(IEnumerator iterationResult, Transform parent)
	{
		// Parenting means that destroying the parent also destroys this host and stops the
		// coroutine early.
		var coroutinerGO = new GameObject("Coroutiner - " + parent.name);
		coroutinerGO.transform.parent = parent;
		var coroutiner = (CoroutinerInstance)coroutinerGO.AddComponent(typeof(CoroutinerInstance));
		return coroutiner.ProcessWork(iterationResult);
	}

	public static Coroutine StartCoroutine(IEnumerator iterationResult, Transform parent, string name)
	{
		var coroutinerGO = new GameObject("Coroutiner - " + name);
		coroutinerGO.transform.parent = parent;
		var coroutiner = (CoroutinerInstance)coroutinerGO.AddComponent(typeof(CoroutinerInstance));
		return coroutiner.ProcessWork(iterationResult);
	}
}
