/*
 * Episode, asset bundle and background image name strings.
 */
using UnityEngine;

public struct stStageStaImageInfo
{
    public string episodeName;
    public string assetbundleName;
    public string backImageName;
}
