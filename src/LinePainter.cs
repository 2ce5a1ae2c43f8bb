/*
 * Stretches a UISprite into a line between two target objects, once, at Start. The line turns so
 * its left axis points from the source to the destination. The world distance is converted into
 * local units through the parents' scales, then the scale is reset and the sprite's width is set
 * to that length, its height to m_tickness, and it is centred between the two targets.
 */
using UnityEngine;

//두물체에 선이 연결되어야할 때 스크립트를 이용해서 선을 출력하도록 도와준다.
public class LinePainter : MonoBehaviour 
{
    private UISprite m_sprite;

    public int m_tickness = 15;

    public GameObject m_srcTarget;
    public GameObject m_destTarget;

	// Use this for initialization
	void Start () 
    {
        m_sprite = GetComponent<UISprite>();
        
        RefreshLine();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void RefreshLine()
    {
        if (m_srcTarget != null && m_destTarget != null)
        {
            Vector3 dir = (m_destTarget.transform.position - m_srcTarget.transform.position);
            float len = dir.magnitude;
            dir.Normalize();
            
            // The sprite's left direction, not its right, is turned toward the destination.
            transform.rotation = Quaternion.FromToRotation(Vector3.left, dir);
            Vector3 vCurrentScale = transform.lossyScale;
            vCurrentScale.x = len;
            SetScale(vCurrentScale);
            // localScale is used to convert world length into local units: a distance of 2 under a
            // parent scaled 0.01 gives 200, so the sprite is 200 wide. The cast truncates any
            // fraction.
            int length = (int)transform.localScale.x;
            transform.localScale = Vector3.one;

            m_sprite.SetDimensions(length, m_tickness);
            // Centred at the midpoint of the two targets.
            transform.position = m_srcTarget.transform.position + dir * len * 0.5f;
        }
    }

    Vector3 GetParentScale()
    {
        Vector3 s = Vector3.one;
        // Multiplies the reciprocals of every ancestor's local scale; an ancestor scaled 0 on an
        // axis makes that axis infinite.
        for (Transform t = transform.parent; t; t = t.parent)
        {
            s.x *= 1f / t.localScale.x;
            s.y *= 1f / t.localScale.y;
            s.z *= 1f / t.localScale.z;
        }
        return s;
    }

    void SetScale(Vector3 globalScale)
    {
        Vector3 s = GetParentScale();
        transform.localScale = new Vector3(s.x * globalScale.x, s.y * globalScale.y, s.z * globalScale.z);
    }
}
