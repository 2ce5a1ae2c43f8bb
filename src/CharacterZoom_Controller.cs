/*
 * Inspector settings for character zoom: whether zoom is used, whether a target is used, and the
 * zoom distance, which defaults to 2. All are exposed read-only.
 */
using UnityEngine;

public class CharacterZoom_Controller : MonoBehaviour
{
	[SerializeField] private bool m_bUseZoom = false;
	[SerializeField] private bool m_bUseTarget = false;

	[SerializeField] private float m_fZoomDistance = 2.0f;
	
	public bool UseTarget { get { return m_bUseTarget; } }
	public bool UseZoom { get { return m_bUseZoom; } }
	public float ZoomDistance { get { return m_fZoomDistance; } }
	
}
