// Stand-in for Unity's Java bridge (the engine is not here): a Java class name picks the C# class of the same full name here; static calls go to it by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected Type javaClass;

		protected AndroidJavaObject() { }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			MethodInfo m = javaClass.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (m == null) throw new MissingMethodException(javaClass.FullName, methodName);
			return (ReturnType)m.Invoke(null, args);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			javaClass = typeof(AndroidJavaClass).Assembly.GetType(className);
			if (javaClass == null) throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
		}
	}
}
