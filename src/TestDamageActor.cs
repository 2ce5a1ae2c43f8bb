/*
 * When Space is pressed, sets every vertex colour of the child skinned meshes to a colour sampled
 * from a gradient over m_LifeTime seconds, repeating if m_bLoop is set. Awake gives each renderer
 * its own mesh copy so the colour edits stay on this object.
 */
using UnityEngine;

public class TestDamageActor : CacheObject
{
    bool m_bUpdate = false;
    [SerializeField]
    bool m_bLoop = false;

    float m_fElapsedTime = 0.0f;

    SkinnedMeshRenderer[] m_arrRenderer = null;
    Mesh[] m_arrMesh = null;

    [SerializeField]
    Gradient m_gradientColor = new Gradient();

    [SerializeField]
    float m_LifeTime = 1.0f;

	// Use this for initialization
	void Awake ()
	{
        m_arrRenderer = SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (m_arrRenderer == null)
            return;

        m_arrMesh = new Mesh[m_arrRenderer.Length];

        for (int i = 0; i < m_arrRenderer.Length; ++i)
        {
            m_arrMesh[i] = Instantiate<Mesh>(m_arrRenderer[i].sharedMesh);
            m_arrRenderer[i].sharedMesh = m_arrMesh[i];
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(Input.GetKeyDown(KeyCode.Space))
        {
            m_bUpdate = true;
        }

        // With no skinned renderers the array is empty and nothing is animated.
        if (m_arrMesh == null || m_arrMesh.Length == 0)
            return;

         if (m_bUpdate == false)
            return;

        m_fElapsedTime += Time.smoothDeltaTime;
        float rate = m_fElapsedTime / m_LifeTime;

        // The last step of a run is clamped to the gradient's end colour and the timer is reset;
        // only looping keeps the animation running.
        if (rate > 1.0f)
        {
            m_fElapsedTime = 0.0f;
            rate = 1.0f;

            if (m_bLoop == true)
            {
                m_bUpdate = true;
            }
            else
            {
                m_bUpdate = false;
            }
        }

        _UpdateColorValue(rate);
	}

    void _UpdateColorValue(float fTimeValue)
    {
        Color color = m_gradientColor.Evaluate(fTimeValue);

        for (int i = 0; i < m_arrMesh.Length; ++i)
        {
            Mesh mesh = m_arrMesh[i];

            // A mesh without vertex colours returns an empty array, so one colour per vertex is
            // allocated.
            Color[] colors = mesh.colors;

            if (mesh.colors.Length == 0)
            {
                Vector3[] vertices = mesh.vertices;
                colors = new Color[vertices.Length];
            }

            for (int j = 0; j < colors.Length; ++j)
            {
                colors[j] = color;
            }

            mesh.colors = colors;

            m_arrMesh[i] = mesh;
            m_arrRenderer[i].sharedMesh = m_arrMesh[i];
        }
    }
}
