using SimpleJSON;

/// <summary>
/// The JSONDataStruct readers called on a node itself (node.GetDataInt("KEY")); each one is the
/// JSONDataStruct reader of the same name, with the same defaults for a missing key.
/// </summary>
public static class JSONDataStructExtension
{
	public static bool ContainsKey(this JSONNode node, string strKey)
	{
		return JSONDataStruct.ContainsKey(node, strKey);
	}

	public static JSONNode GetDataObject(this JSONNode node, string strKey)
	{
		return JSONDataStruct.GetDataObject(node, strKey);
	}

	public static int GetDataInt(this JSONNode node, string strKey)
	{
		return JSONDataStruct.GetDataInt(node, strKey);
	}

	public static float GetDataFloat(this JSONNode node, string strKey)
	{
		return JSONDataStruct.GetDataFloat(node, strKey);
	}

	public static bool GetDataBool(this JSONNode node, string strKey)
	{
		return JSONDataStruct.GetDataBool(node, strKey);
	}

	public static string GetDataString(this JSONNode node, string strKey)
	{
		return JSONDataStruct.GetDataString(node, strKey);
	}
}
