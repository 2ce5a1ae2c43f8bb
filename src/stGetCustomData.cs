using UnityEngine;

/// <summary>
/// Loose arguments that go with a custom-data query (BaseObject.GetCustomData*) or a thrown event
/// (BaseObject.ThrowObject); each event and data type reads the fields it needs. A new value has
/// every field at its default (null, 0, false).
/// </summary>
public struct stGetCustomData
{
	public object Temp_Object1;
	public object Temp_Object2;
	public object Temp_Object3;
	public object Temp_Object4;

	public int Temp_Int1;
	public int Temp_Int2;

	public float Temp_Float1;
	public float Temp_Float2;

	public bool Temp_Bool1;
	public bool Temp_Bool2;

	public string Temp_string1;

	/// <summary>Every field back to its default, for reuse.</summary>
	public void Clear()
	{
		this = new stGetCustomData();
	}
}
