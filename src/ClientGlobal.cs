/*
 * Declares delegate types for publisher results, stage score reports, required item counts, TCP
 * message handlers and parameterless UI refresh callbacks.
 */
using SimpleJSON;
using Facebook.Unity;

/// <summary>
/// Extra values arrive untyped through params object[], so each handler casts them itself.
/// </summary>
public delegate void PublisherCB(ePublisherResult result, params object[] parameters);
public delegate void ScoreMessageHandler(StageBaseTemplateData stageTemplateData, VirtualDatabase userDataBase, long lScoreValue);
public delegate int VirtualRequireItemCount(eItemSubTypeData itemSubType);
public delegate bool VirtualMessageHandler(eTCP_MessageType messageType, JSONNode body);


public delegate void UICallbackMethod();

public delegate void RefreshCharacterInfo();
