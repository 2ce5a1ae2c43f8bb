// Stands in for NGUI (BetterList): NGUI's list type, as UICamera.list hands it out.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    readonly List<T> mList = new List<T>();

    public void Add(T item) { mList.Add(item); }
    public bool Remove(T item) { return mList.Remove(item); }
    public bool Contains(T item) { return mList.Contains(item); }
    public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)mList.ToArray()).GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
