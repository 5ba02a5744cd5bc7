// Stand-in for Unity's JNI bridge: AndroidJavaClass and AndroidJavaObject reach the phone stand-in
// (stubs/Android), one C# class for each Java class the code names, its methods called by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = typeof(AndroidJavaObject).Assembly.GetTypes()
            .Select(t => new { t, name = t.GetCustomAttribute<Android.JavaClassAttribute>() })
            .Where(x => x.name != null).ToDictionary(x => x.name.Name, x => x.t);

        internal readonly Type type;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        public AndroidJavaObject(string className, params object[] args)
        {
            type = ClassOf(className);
            instance = Activator.CreateInstance(type, args.Select(Unwrap).ToArray());
        }

        protected AndroidJavaObject(string className, bool isClass) { type = ClassOf(className); }

        static Type ClassOf(string className)
        {
            if (!classes.TryGetValue(className, out var type)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        static object Unwrap(object arg) { return arg is AndroidJavaObject o ? o.instance : arg; }

        static object Wrap(object value)
        {
            if (value is object[] array && !(value is string[])) return array.Select(v => new AndroidJavaObject(v.GetType(), v)).ToArray();
            if (value == null || value is string || value.GetType().IsPrimitive || value is Array) return value;
            return new AndroidJavaObject(value.GetType(), value);
        }

        object Invoke(object target, BindingFlags flags, string methodName, object[] args)
        {
            var values = args.Select(Unwrap).ToArray();
            // This stub takes the first public method whose name and argument count match and
            // ignores the argument types, whereas Unity's bridge chooses the Java method by a
            // signature built from the argument types.
            var method = type.GetMethods(flags | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == values.Length);
            if (method == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            try { return method.Invoke(target, values); }
            catch (TargetInvocationException e) when (e.InnerException is AndroidJavaException) { throw e.InnerException; }
        }

        static T As<T>(object value)
        {
            value = Wrap(value);
            if (typeof(T) == typeof(AndroidJavaObject[])) return (T)(object)((object[])value).Cast<AndroidJavaObject>().ToArray();
            return (T)value;
        }

        public void Call(string methodName, params object[] args) { Invoke(instance, BindingFlags.Instance, methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(instance, BindingFlags.Instance, methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { Invoke(null, BindingFlags.Static, methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(null, BindingFlags.Static, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            var property = type.GetProperty(fieldName, BindingFlags.Static | BindingFlags.Public);
            return As<T>(property.GetValue(null));
        }

        /// <summary>
        /// Dispose does nothing in this stub, while in Unity it releases the Java reference the
        /// object holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
