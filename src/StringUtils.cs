using System.Text;
using UnityEngine;

/// <summary>
/// String helpers of the UI and logs: joining pieces, filling '$' placeholders, money amounts and
/// NGUI color tags.
/// </summary>
public static class StringUtils
{
	/// <summary>The pieces joined in order (a null piece adds nothing).</summary>
	public static string Append(params string[] arrString)
	{
		if (arrString == null)
			return string.Empty;

		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < arrString.Length; ++i)
		{
			builder.Append(arrString[i]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Each token in strSource is replaced by the next value, in order ("$ got $", '$', "A", "B"
	/// gives "A got B"); tokens past the last value stay as they are.
	/// </summary>
	public static string Replace(string strSource, char token, params string[] arrValue)
	{
		if (string.IsNullOrEmpty(strSource) || arrValue == null)
			return strSource;

		StringBuilder builder = new StringBuilder(strSource.Length);
		int nValueIndex = 0;
		for (int i = 0; i < strSource.Length; ++i)
		{
			if (strSource[i] == token && nValueIndex < arrValue.Length)
			{
				builder.Append(arrValue[nValueIndex]);
				++nValueIndex;
			}
			else
			{
				builder.Append(strSource[i]);
			}
		}
		return builder.ToString();
	}

	/// <summary>A money amount with thousands separators: 1234567 gives "1,234,567".</summary>
	public static string AsCurrency(long lValue)
	{
		return lValue.ToString("#,##0");
	}

	/// <summary>The text in NGUI color tags: "[ff0000]text[-]" for red.</summary>
	public static string ColorCoating(string strText, Color color)
	{
		int r = Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
		int g = Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
		int b = Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
		return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", r, g, b, strText);
	}
}
