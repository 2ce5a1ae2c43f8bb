using System.Collections;

/// <summary>
/// A coroutine to run later (BaseAI starts it once the obstacle or navmesh mode is set).
/// </summary>
public delegate IEnumerator CoroutineFunc();
