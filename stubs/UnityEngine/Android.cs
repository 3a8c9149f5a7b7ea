// Stand-in for the Android device bridge (AndroidJavaClass, AndroidJavaObject): each call prints
// the class, method and arguments; calls that return an object return a stand-in object.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print("new", args);
        }

        AndroidJavaObject(string className, bool quiet)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return Result<T>(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Print(fieldName, null);
            return Result<T>(fieldName);
        }

        public override string ToString()
        {
            return className;
        }

        T Result<T>(string member)
        {
            string name = className + "." + member;
            // A string result is just the class name, a dot and the member, such as "A.getName",
            // not a value from Java as on a device.
            return typeof(T) == typeof(string) ? (T)(object)name : (T)(object)new AndroidJavaObject(name, true);
        }

        void Print(string member, object[] args)
        {
            string call = args == null ? "" : "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";
            Console.WriteLine("[Android] " + className + "." + member + call);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
