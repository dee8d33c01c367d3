// Stand-in for Unity's Android Java bridge (AndroidJavaObject/AndroidJavaClass): there is no Java VM in this player.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject: no Android Java VM in this player (" + className + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject: no Android Java VM in this player");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
