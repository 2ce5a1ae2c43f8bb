/* 파일 설명.
 *  - 용도   : 로드할 쓰레드 데이터를 만든다.  
*/

using System;
using UnityEngine;

/// <summary>
/// Plain holder with no behaviour: two callbacks and two strings, all public and set by whoever
/// prepares the load.
/// </summary>
public class DataLoadThreadData
{
    // =========================================================================
    public DataFileLoaderFunc m_CompleteFunc;
    public Action m_EndFunc;

    // =========================================================================
    public string m_Text = string.Empty;
    public string m_name = string.Empty;
}
