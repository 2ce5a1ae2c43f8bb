// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass): there is no
// Java VM here, so creating one fails as it does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("AndroidJavaObject " + className + ": there is no Java VM off Android"); }
        public T Get<T>(string fieldName) { throw new NotSupportedException(); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
