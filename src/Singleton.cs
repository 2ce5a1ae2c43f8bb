/*
 * Generic lazy singleton that creates T through its non-public constructor by reflection. Creation
 * happens under a lock with a second null check. Types that have a public constructor throw at
 * creation. Destroy sets a static per-T shutdown flag, after which no new instance is created, and
 * calls the DestroyInstance hook that subclasses override.
 */
using System;
using System.Reflection;

public class Singleton<T> where T : class
{
	private static bool IsShutDown { get; set; }

	private static object singletonLockObj = new object();
	private static volatile T _instance = null;

	public Singleton() { }

	public static T Instance
	{
		get
		{
			// After shutdown, an instance that was never created stays null.
			if (_instance == null)
				CreateInstance();
			return _instance;
		}
	}

	private static void CreateInstance()
	{
		lock (singletonLockObj)
		{
			if (_instance == null && IsShutDown == false)
			{
				Type t = typeof(T);

				// Ensure there are no public constructors...
				ConstructorInfo[] ctors = t.GetConstructors();
				if (ctors.Length > 0)
				{
					throw new Exception(t.Name + " has at least one accessible ctor making it impossible to enforce singleton behaviour");
				}

				// Create an instance via the private constructor
				_instance = (T)Activator.CreateInstance(t, true);
				Console.WriteLine("Create " + typeof(T).Name + " Instance");
			}
		}
	}

	~Singleton()
	{
		Destroy();
	}

	/// <summary>
	/// The flag is static, so only the first call for a given T runs DestroyInstance. The existing
	/// instance is not cleared.
	/// </summary>
	public bool Destroy()
	{
		if (IsShutDown == false)
		{
			IsShutDown = true;
			DestroyInstance();
			Console.WriteLine(this.GetType() + " is Destroyed");
		}

		return IsShutDown;
	}

	protected virtual bool DestroyInstance()
	{
		return true;
	}
}
