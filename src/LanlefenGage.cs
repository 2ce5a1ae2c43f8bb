/*
 * Builds a ring of gauge segments from a prefab and lights part of it to show a fraction.
 * CreateGage makes MakeCount copies, turns each by an equal angle step and pushes it out by the
 * radius, then puts them under one container and stores them in listGageObject in ring order.
 * OnGage turns on segments from index 0 up to the fraction, and OffGage turns them all off.
 * CreateBG puts background copies under a separate container that is not kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanlefenGage : MonoBehaviour
{
    [SerializeField]
    private GameObject m_BgPrefab = null;
    [SerializeField]
    private GameObject m_GagePrefab = null;

    /// <summary>
    /// The segment container, made on the first CreateGage unless one was set through
    /// LanlefenGageObject.
    /// </summary>
    private GameObject gageObject = null;
    //몇바퀴 만들지만 결정 됨.
    [SerializeField]
    private float m_fRadius = 1f;

    /// <summary>
    /// The segment count: CreateGage divides 360 degrees by it, and OnGage multiplies the fraction
    /// by it.
    /// </summary>
    [SerializeField]
    private int m_nMakeCount = 1;
    

    public List<GameObject> listGageObject = new List<GameObject>();

    public float RADIUS
    {
        get
        {
            return m_fRadius;
        }
        set
        {
            m_fRadius = value;
        }
    }

    public int MAKECOUNT
    {
        get
        {
            return m_nMakeCount;
        }
        set
        {
            m_nMakeCount = value;
        }
    }

    public GameObject BGPREFAB
    {
        get
        {
            return m_BgPrefab;
        }
        set
        {
            m_BgPrefab = value;
        }
    }

    public GameObject GAGEPREFAB
    {
        get
        {
            return m_GagePrefab;
        }
        set
        {
            m_GagePrefab = value;
        }
    }

    public GameObject LanlefenGageObject
    {
        get
        {
            return gageObject;
        }
        set
        {
            gageObject = value;
        }
    }
    
    public void CreateBG()
    {
        if ((m_BgPrefab != null))
        {
            GameObject emptyObj = new GameObject();
            emptyObj.name = "LanlefenBG";

            float degree = (360f / m_nMakeCount) * Mathf.Deg2Rad;
            for (int i = 0; i < m_nMakeCount; i++)
            {
                // Each copy is parented with worldPositionStays false, so it keeps the prefab's
                // local transform under LanlefenBG.
                GameObject objBG = (GameObject)Instantiate(m_BgPrefab);
                objBG.transform.SetParent(emptyObj.transform, false);
            }
        }
    }
    
    public void CreateGage()
    {
        if ((m_GagePrefab != null))
        {
            if (gageObject == null)
            {
                gageObject = new GameObject();
            }
            gageObject.name = "LanlefenGAGE";

            // Example: with 12 segments the step is 30 degrees, so segment 3 turns 90 degrees
            // about -forward.
            float offset = 360f / m_nMakeCount;
            float rotAngle = 0;
            for (int i = 0; i < m_nMakeCount; i++)
            {
                rotAngle = offset * i;
                GameObject objGage = (GameObject)Instantiate(m_GagePrefab, Vector3.zero, Quaternion.AngleAxis(rotAngle, - Vector3.forward));
                objGage.name = "gageobject_" + i.ToString();
                // The segment moves along its own rotated up axis, and SetParent with false keeps
                // these values as local ones under the container.
                objGage.transform.localPosition += objGage.transform.up * m_fRadius;
                objGage.transform.SetParent(gageObject.transform, false);
                // List order matches angle order, which OnGage needs to light an unbroken arc
                // starting at segment 0.
                listGageObject.Add(objGage);
            }
        }
    }

    public void OnGage(float _value)
    {
        // This maps a fraction to the last lit index, capped at the last segment. For example, with
        // 12 segments, 0.5 lights indices 0 to 6, and 1.0 lights indices 0 to 11.
        int count = Mathf.Min((int)(_value * m_nMakeCount), m_nMakeCount - 1);

        // Does nothing when no segments exist. A fraction of 0 still lights segment 0, and a
        // negative one, such as -0.5 with 12 segments, gives -6 and lights none.
        if (listGageObject.Count != 0)
        {
            for (int i = 0; i <= count; i++)
            {
                if (listGageObject[i] == null)
                {
                    continue;
                }

                // Segments above count are not turned off here, so showing a smaller fraction
                // needs OffGage first.
                listGageObject[i].SetActive(true);
            }
        }
    }

    public void OffGage()
    {
        // Turns every stored segment off but keeps it in the list, so OnGage can turn it on again.
        for (int i = 0; i < listGageObject.Count; i++)
        {
            listGageObject[i].SetActive(false);
        }
    }
}
