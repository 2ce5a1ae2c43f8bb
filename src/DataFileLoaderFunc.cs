using SimpleJSON;

/// <summary>
/// Called with the parsed root of a data file that ManagerManager.LoadDataFile loaded (null when
/// the file is missing or is not JSON).
/// </summary>
public delegate void DataFileLoaderFunc(JSONNode root);
