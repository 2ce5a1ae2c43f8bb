/*
 * Once in Awake, sets the render queue on the shared material of each Renderer here, which changes
 * it for every user of those materials.
 */
using UnityEngine;




public class RenderQueueChange : MonoBehaviour
{

	[SerializeField]
	int m_RenderQueue = -1;

	// Use this for initialization
	void Awake ()
	{
		Renderer[] arrRenderer = gameObject.GetComponents<Renderer> ();

		for (int i = 0; i < arrRenderer.Length; i++) 
		{
			Material mat = arrRenderer [i].sharedMaterial;

			if (mat != null) 
			{
				mat.renderQueue = m_RenderQueue;
			}
		}
	}
}
