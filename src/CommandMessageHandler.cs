using SimpleJSON;

/// <summary>Handles one operation command (OperationCommandManager); true when it was carried out.</summary>
public delegate bool CommandMessageHandler(JSONNode body);
