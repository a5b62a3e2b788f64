// Stand-in for the phone's Java side (the app's Control and MyZip classes behind
// AndroidJavaObject): the video player, ads, sharing and statistics services can't be had here.
// It prints every call it gets; getFilesDir answers the app's data folder and every other query
// answers empty or false (no ads, no partner switches).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className.Substring(className.LastIndexOf('.') + 1);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("android: " + className + "." + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is bool b ? (b ? "true" : "false") : Convert.ToString(a))) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            if (typeof(T) == typeof(string))
                return (T)(object)(methodName == "getFilesDir" ? Application.persistentDataPath : string.Empty);
            return default;
        }
    }
}
