/*
 * Lazy per-type singleton for uLink behaviours. Instance returns the cached manager, else finds
 * one in the scene, else creates a persistent GameObject named after the type and holding a new
 * one.
 */
using UnityEngine;
using uLink;

public class ServerBaseManager<ManagerType> : uLink.MonoBehaviour
	where ManagerType : uLink.MonoBehaviour
{
	private static bool m_bShutDown = false;

	protected static GameObject s_container;
	public static ManagerType s_Manager;

    void OnApplicationQuit()
    {
        m_bShutDown = true;
    }

	public static ManagerType Instance
	{
		get
		{
			if(s_Manager == null)
			{
				s_Manager = (ManagerType)FindObjectOfType(typeof(ManagerType));

				// No new manager is created once the application is quitting, so Instance can
				// return null then.
				if(s_Manager == null && m_bShutDown == false)
				{
					s_container = new GameObject();
					s_container.name = typeof(ManagerType).Name;
					s_Manager = (ManagerType)s_container.AddComponent(typeof(ManagerType));

					DontDestroyOnLoad(s_container);
				}
			}
			return s_Manager;
		}
	}
}
