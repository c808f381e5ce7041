// Stand-in for the Unity engine (UnityEngine): AndroidJavaObject / AndroidJavaClass, the Java bridge, reaching
// the C# type whose full name is the Java class name (a device-plugin stand-in) by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal object instance;
		internal Type type;

		internal AndroidJavaObject(object instance, Type type)
		{
			this.instance = instance;
			this.type = type;
		}

		public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(instance, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(null, methodName, args)); }

		/// <summary>
		/// Unlike Unity, which derives a JNI signature from the argument types, this stub ignores
		/// the types and calls the first public method with the same name and argument count,
		/// unwrapping any AndroidJavaObject arguments to their C# instance.
		/// </summary>
		object Invoke(object target, string methodName, object[] args)
		{
			args = args ?? new object[0];
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				if (m.Name != methodName || m.GetParameters().Length != args.Length)
					continue;
				object[] plain = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					plain[i] = args[i] is AndroidJavaObject j ? j.instance : args[i];
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, plain, null);
			}
			throw new MissingMethodException(type.FullName, methodName);
		}

		// A returned object that is not a primitive or string is wrapped in a new AndroidJavaObject.
		static T Convert<T>(object result)
		{
			if (result == null)
				return default(T);
			if (!(result is string) && !result.GetType().IsPrimitive && !(result is AndroidJavaObject))
				result = new AndroidJavaObject(result, result.GetType());
			if (result is T t)
				return t;
			return (T)System.Convert.ChangeType(result, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, FindType(className))
		{
		}

		static Type FindType(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className, false);
				if (t != null)
					return t;
			}
			throw new TypeLoadException("AndroidJavaClass: no stand-in for the Java class " + className);
		}
	}
}
