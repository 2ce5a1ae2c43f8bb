using UnityEngine;

/// <summary>
/// Logo scene that accumulates elapsed time.
/// </summary>
public class LogoScene : MonoBehaviour 
{
    public float fTime;
	public GUISkin		m_GUISkin;

	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
        // Smoothed delta softens frame spikes, so the total is approximate.
        fTime += Time.smoothDeltaTime;
	}
}
