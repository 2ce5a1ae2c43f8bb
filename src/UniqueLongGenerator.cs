using System.Collections.Generic;

/// <summary>
/// Hands out long values that are unique among those not yet released: start + step, start + 2 * step, ...
/// A value released for reuse is handed out again before a new one is made.
/// </summary>
public class UniqueLongGenerator
{
	private readonly object m_lock = new object();
	private readonly long m_step;
	private long m_last;
	private readonly HashSet<long> m_setInUse = new HashSet<long>();
	private readonly Queue<long> m_queueFree = new Queue<long>();

	public UniqueLongGenerator(long start, long step)
	{
		m_last = start;
		m_step = step;
	}

	public long retrieve()
	{
		lock (m_lock)
		{
			long value;
			if (m_queueFree.Count > 0)
			{
				value = m_queueFree.Dequeue();
			}
			else
			{
				do
				{
					m_last += m_step;
				}
				while (m_setInUse.Contains(m_last));
				value = m_last;
			}

			m_setInUse.Add(value);
			return value;
		}
	}

	public void release(long value, bool reuse)
	{
		lock (m_lock)
		{
			if (m_setInUse.Remove(value) && reuse)
			{
				m_queueFree.Enqueue(value);
			}
		}
	}
}
