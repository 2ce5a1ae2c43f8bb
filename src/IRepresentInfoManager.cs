using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players' represent info as the game's handlers see it (ServerInterfaces.RepresentInfoManager).
/// </summary>
public interface IRepresentInfoManager
{
	void WaitAndProcess(Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc);
	RepresentInstance GetLoadedInstance(string nickName);
	Coroutine GetRepresentInfoList(IEnumerable<string> nickNameList, List<RepresentInstance> outputList);
	Coroutine GetRepresentInfo(string nickName, RepresentInstance output);
	Coroutine RefreshRepresentInfo(string nickName);
}
