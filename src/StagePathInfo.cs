/*
 * Marks one waypoint of a stage path and draws it in the editor. It draws a line from this
 * waypoint to the PATH-tagged waypoint with the next index, plus a text label of the index turned
 * to face the scene camera.
 */
using UnityEngine;

public class StagePathInfo : MonoBehaviour {

	[SerializeField]
	public int			m_Index			= 0;
	
	[SerializeField]
	public Camera		m_camera		= null;

	private bool bCall;

	public int Index { get { return m_Index; } }

	void Awake()
	{
	}

	void Update()
	{
	}

	void OnDrawGizmos()
	{
		if( bCall == false )
		{
			// On the first gizmo pass, an index of 0 is replaced by one more than the highest
			// index among PATH-tagged objects; with waypoints 1 to 4 already placed, a new one
			// becomes 5.
			if(m_Index == 0)
			{
				int nIndex = 0;
				GameObject[] stagePaths = GameObject.FindGameObjectsWithTag("PATH");
				foreach(GameObject obj in stagePaths)
				{
					StagePathInfo info = obj.GetComponent<StagePathInfo>();
					if(info && info.Index > nIndex)
					{
						nIndex = info.Index;
					}
				}
				
				m_Index = nIndex + 1;
			}
			bCall = true;
		}

		Transform stageText = BaseObject.GetChildByName(transform, "StageText");
		LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
		GameObject[] stagePaths2 = GameObject.FindGameObjectsWithTag("PATH");
		
		bool bCheck = false;
		Vector3 vNextPosition = Vector3.zero;
		foreach(GameObject obj in stagePaths2)
		{
			StagePathInfo info = obj.GetComponent<StagePathInfo>();
			if(info && info.Index == Index + 1)
			{
				bCheck = true;
				vNextPosition = obj.transform.position;
				break;
			}
		}
		
		if(bCheck)
		{
			lineRenderer.enabled = true;
			lineRenderer.SetVertexCount(2);
			lineRenderer.SetPosition(0, transform.position);
			lineRenderer.SetPosition(1, vNextPosition);
		}
		else
		{
			lineRenderer.enabled = false;
		}
		
		if( stageText != null )
		{
			TextMesh textMesh = stageText.gameObject.GetComponent<TextMesh>();
			if( textMesh != null )
			{
				textMesh.text = m_Index.ToString();
			}
			
			stageText.LookAt(Camera.current.transform, Vector3.up);
			// LookAt points the label's forward axis at the camera, so the extra half turn keeps
			// the text reading the right way round.
			stageText.Rotate(0, 180, 0);
		}
	}
}
