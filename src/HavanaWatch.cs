using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// A named stopwatch for timing the steps of a load: GetWatch starts it, and each Check logs the
/// time since the previous check and since the start, in the watch's color (DebugCustom.Log).
/// </summary>
public class HavanaWatch
{
	private static Dictionary<string, HavanaWatch> s_dicWatch = new Dictionary<string, HavanaWatch>();

	private string m_strName;
	private DebugColor m_eColor;
	private Stopwatch m_stopwatch = new Stopwatch();
	private long m_lLastCheck = 0;

	/// <summary>The watch of that name, started over.</summary>
	public static HavanaWatch GetWatch(string strName, DebugColor eColor)
	{
		HavanaWatch watch;
		if (!s_dicWatch.TryGetValue(strName, out watch))
		{
			watch = new HavanaWatch();
			watch.m_strName = strName;
			s_dicWatch.Add(strName, watch);
		}
		watch.m_eColor = eColor;
		watch.m_lLastCheck = 0;
		watch.m_stopwatch.Reset();
		watch.m_stopwatch.Start();
		return watch;
	}

	public void Check(object step)
	{
		long lNow = m_stopwatch.ElapsedMilliseconds;
		DebugCustom.Log(string.Format("[{0}] {1} : {2}ms (total {3}ms)", m_strName, step, lNow - m_lLastCheck, lNow), m_eColor);
		m_lLastCheck = lNow;
	}
}
