using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The manager steps that ManagerManager runs on every live manager (see ManagerManager.Pause and
/// ApplicationReset).
/// </summary>
public interface IManagerEntity
{
	eManagerResetType ResetType { get; }
	void PauseManager();
	void ReleaseManager();
	void ResetManager();
	void CleanManager();
}

/// <summary>
/// Scene-wide single instance of a manager component. The first read of Instance finds the one in
/// the scene, or makes it on a GameObject of its own (named after the manager) that survives scene
/// loads; Awake then calls Init, where a manager queues its data files. Once the application quits
/// no new manager is made and Instance stays null.
/// </summary>
public class BaseManager<ManagerType> : ManagerData, IManagerEntity
	where ManagerType : BaseManager<ManagerType>
{
	private static bool m_bShutDown = false;

	protected static GameObject s_container;
	private static ManagerType s_Manager;

	/// <summary>True while the application is paused (Update of a manager skips its work then).</summary>
	protected bool m_PauseUpdate = false;

	/// <summary>
	/// GameObjects that live as long as the manager's data (pools and UI roots kept across scene
	/// loads); OnCleanManager destroys them.
	/// </summary>
	private List<GameObject> m_listCleanTarget = new List<GameObject>();

	public List<GameObject> CLEAN_TARGET
	{
		get { return m_listCleanTarget; }
	}

	public static ManagerType Instance
	{
		get
		{
			if (s_Manager == null)
			{
				s_Manager = (ManagerType)FindObjectOfType(typeof(ManagerType));

				if (s_Manager == null && m_bShutDown == false)
				{
					s_container = new GameObject();
					s_container.name = typeof(ManagerType).Name;
					DontDestroyOnLoad(s_container);

					// AddComponent runs Awake, which registers the manager and calls Init.
					s_Manager = (ManagerType)s_container.AddComponent(typeof(ManagerType));
				}
			}
			return s_Manager;
		}
	}

	/// <summary>
	/// Takes the single-instance place (a manager placed in a scene or prefab as well as one made by
	/// Instance), joins ManagerManager's managers and calls Init once.
	/// </summary>
	public virtual void Awake()
	{
		if (s_Manager != null && s_Manager != this)
			return;

		s_Manager = (ManagerType)this;
		ManagerManager.AddManager(this);
		Init();
	}

	private void OnApplicationQuit()
	{
		m_bShutDown = true;
	}

	#region ManagerEntity
	/// <summary>VOLATILE managers reset their data when the application resets; STABLE ones keep it.</summary>
	protected virtual eManagerResetType GetResetType()
	{
		return eManagerResetType.VOLATILE;
	}

	/// <summary>The application goes to the background: the manager's updates pause until ManagerManager.Release.</summary>
	protected virtual void OnPauseManager()
	{
		m_PauseUpdate = true;
	}

	/// <summary>The application resets and this manager's data is VOLATILE.</summary>
	protected virtual void OnResetManager()
	{
	}

	/// <summary>The application resets: the CLEAN_TARGET objects are destroyed.</summary>
	protected virtual void OnCleanManager()
	{
		for (int i = 0; i < m_listCleanTarget.Count; ++i)
		{
			if (m_listCleanTarget[i] != null)
			{
				Destroy(m_listCleanTarget[i]);
			}
		}
		m_listCleanTarget.Clear();
	}

	eManagerResetType IManagerEntity.ResetType { get { return GetResetType(); } }
	void IManagerEntity.PauseManager() { OnPauseManager(); }
	void IManagerEntity.ReleaseManager() { m_PauseUpdate = false; }
	void IManagerEntity.ResetManager() { OnResetManager(); }
	void IManagerEntity.CleanManager() { OnCleanManager(); }
	#endregion
}
