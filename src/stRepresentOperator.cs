/*
 * Carries one represent request: the operation to run, its nickname and value inputs, a COMPLETE
 * flag, and the RepresentInstance results in listGetData. Both readers lock on listGetData itself,
 * so any code that fills the list must lock the same object.
 */
using System.Collections.Generic;
using SimpleJSON;


public class stRepresentOperator
{
    // 조건 만족 여부
    public bool COMPLETE = false;

    // Operation
    public eRepresentOperation Operation = eRepresentOperation.OPERATION_NONE;

    // 값
    public string[] arrGetNickName = null;
    public string NickName = null;
    public string Value = null;

    // 가져온 대표자 목록들
    public List<RepresentInstance> listGetData = new List<RepresentInstance>();
    public int GetResultCount()
    {
        int nCount = 0;
        lock (listGetData)
        {
            nCount = listGetData.Count;
        }

        return nCount;
    }

    // 가져온 대표자 목록들
    public RepresentInstance GetResult(int nIndex)
    {
        RepresentInstance inst = null;
        lock (listGetData)
        {
            // An index at or past Count returns null instead of throwing.
            if (listGetData.Count > nIndex)
                inst = listGetData[nIndex];
        }

        return inst;
    }
}
