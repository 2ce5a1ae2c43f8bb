/*
 * Starts a data-file load through ManagerManager, passing two callbacks: one increments LOAD_COUNT
 * and the other decrements it.
 */
using UnityEngine;

public class ManagerData : BaseObject 
{
    public int LOAD_COUNT
    {
        get { return m_nLoadCount; }
        set { m_nLoadCount = value; }
    }

    private int m_nLoadCount = 0;

    public void LoadDataFile(string strFileName, DataFileLoaderFunc completeFunc, eLoadDataPriority loadDataPriority = eLoadDataPriority.NORMAL)
    {
        ManagerManager.LoadDataFile(loadDataPriority, strFileName, completeFunc, () => { ++LOAD_COUNT; }, () => { --LOAD_COUNT; });
    }
}
