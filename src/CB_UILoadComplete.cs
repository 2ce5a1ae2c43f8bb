using UnityEngine;

/// <summary>
/// Called by UIManager once a requested screen is made, with its object and the parameters given with the request.
/// </summary>
public delegate void CB_UILoadComplete(GameObject uiObject, params object[] paramData);
