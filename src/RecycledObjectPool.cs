using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pool of reused objects. ContainerObject&lt;T&gt; wrappers of short-lived lists and dictionaries:
/// using (var c = RecycledObjectPool.GetContainer&lt;List&lt;int&gt;&gt;()) { ... } - a container
/// handed out is empty, and Dispose gives it back here. Other objects (requests, buckets) go out
/// by GetData and back by ReleaseData as they are: an object keeps the state of its last use unless
/// it resets itself.
/// </summary>
public static class RecycledObjectPool
{
	private static readonly object s_lock = new object();
	private static Dictionary<Type, Stack<IContainerObject>> s_dicPool = new Dictionary<Type, Stack<IContainerObject>>();
	private static Dictionary<Type, Stack<object>> s_dicDataPool = new Dictionary<Type, Stack<object>>();

	public static T GetData<T>() where T : new()
	{
		lock (s_lock)
		{
			Stack<object> stack = null;
			if (s_dicDataPool.TryGetValue(typeof(T), out stack) && stack.Count > 0)
				return (T)stack.Pop();
		}
		return new T();
	}

	public static void ReleaseData<T>(T data)
	{
		if (data == null)
			return;

		lock (s_lock)
		{
			Stack<object> stack = null;
			if (s_dicDataPool.TryGetValue(data.GetType(), out stack) == false)
			{
				stack = new Stack<object>();
				s_dicDataPool.Add(data.GetType(), stack);
			}

			if (stack.Contains(data) == false)
				stack.Push(data);
		}
	}

	public static ContainerObject<T> GetContainer<T>() where T : new()
	{
		lock (s_lock)
		{
			Stack<IContainerObject> stack = null;
			if (s_dicPool.TryGetValue(typeof(ContainerObject<T>), out stack) && stack.Count > 0)
			{
				ContainerObject<T> container = (ContainerObject<T>)stack.Pop();
				container.DISPOSED = false;
				return container;
			}
		}
		return new ContainerObject<T>();
	}

	/// <summary>Empties the container's list or dictionary and keeps it for the next GetContainer.</summary>
	public static void ReleaseContainer(IContainerObject container)
	{
		if (container == null)
			return;

		IList list = container.This as IList;
		if (list != null)
			list.Clear();

		IDictionary dictionary = container.This as IDictionary;
		if (dictionary != null)
			dictionary.Clear();

		lock (s_lock)
		{
			Stack<IContainerObject> stack = null;
			if (s_dicPool.TryGetValue(container.GetType(), out stack) == false)
			{
				stack = new Stack<IContainerObject>();
				s_dicPool.Add(container.GetType(), stack);
			}

			if (stack.Contains(container) == false)
				stack.Push(container);
		}
	}
}
