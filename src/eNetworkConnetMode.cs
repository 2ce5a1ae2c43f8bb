/*
 * Release or development network mode; release is 0 and so is the default.
 */
using System;

[Serializable]
public enum eNetworkConnetMode
{
    E_NETWORK_MODE_RELEASE = 0,
    E_NETWORK_MODE_DEVELOPMENT
}
