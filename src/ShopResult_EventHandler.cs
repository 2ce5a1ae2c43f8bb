using UnityEngine;

/// <summary>
/// Shop result screen with no behaviour yet.
/// </summary>
public class ShopResult_EventHandler : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
