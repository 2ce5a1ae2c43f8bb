/*
 * Tracks the GameObjects attached for one part sub-type. CheckObject destroys tracked objects
 * missing from a new attachment list and then adopts that list, while DeleteObject destroys every
 * non-null tracked object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	public class DefaultPartInfo
	{
	    public DefaultPartInfo() { }

	    private eItemSubTypeData m_partType;
	    public eItemSubTypeData SUB_TYPE { get { return m_partType; } set { m_partType = value; } }

	    private List<GameObject> m_listAttachObject = new List<GameObject>();
	    public List<GameObject> ListAttachObject { get { return m_listAttachObject; } }

	    public void DeleteObject()
	    {
	        foreach(var obj in m_listAttachObject)
	        {
	            if (obj == null)
	                continue;
	            GameObject.Destroy(obj);
	        }
	    }

	    /// <summary>
	    /// Example: tracked {A, B} and incoming {B, C}. B is dropped from tracking, then A is
	    /// destroyed, and tracking becomes {B, C}.
	    /// </summary>
	    public void CheckObject(List<GameObject> arrayAttach)
	    {
	        //같은 것은 리스트에서 제거한다.
	        foreach(var obj in arrayAttach)
	        {
	            if (m_listAttachObject.Contains(obj))
	                m_listAttachObject.Remove(obj);
	        }
	        // 리스트에 남은 것은 지워진 것들이다
	        foreach(var obj in m_listAttachObject)
	        {
	            GameObject.Destroy(obj);
	        }

	        // The survivors were already destroyed above, so clearing before copying keeps
	        // destroyed objects out of the new list.
	        m_listAttachObject.Clear();
	        foreach(var obj in arrayAttach)
	        {
	            m_listAttachObject.Add(obj);
	        }
	    }
    }
