using UnityEngine;

public enum eNetworkMode
{
    /// <summary>
    /// Virtual is the default value 0.
    /// </summary>
    E_NETWORK_MODE_VIRTUAL, // 가상 네트워크
    E_NETWORK_MODE_REAL, // 리얼 네트워크
}
