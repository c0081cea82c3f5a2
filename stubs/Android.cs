// Stand-in for the engine's Android bridge (AndroidJavaClass, AndroidJavaObject), plain: the Intent
// constants that the code reads; calls on an object are recorded, and the current activity's
// startActivity prints the intent's recorded calls (action, extras, type). An object-returning call
// hands back a new reference to the same object, as the Intent's builder methods return the intent;
// Dispose has no native reference to release here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public string itsClassName;
		public List<string> itsCalls = new List<string>();

		public AndroidJavaObject(string theClassName)
		{
			itsClassName = theClassName;
		}

		public T Call<T>(string theMethod, params object[] theArgs)
		{
			Call(theMethod, theArgs);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(itsClassName) { itsCalls = itsCalls } : default(T);
		}

		public void Call(string theMethod, params object[] theArgs)
		{
			itsCalls.Add(theMethod + "(" + string.Join(", ", theArgs.Select(anArg => anArg is AndroidJavaObject anObject ? anObject.itsClassName : anArg)) + ")");
			if (theMethod == "startActivity")
				Console.WriteLine("android: startActivity " + string.Join(" ", ((AndroidJavaObject)theArgs[0]).itsCalls));
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string theClassName) : base(theClassName)
		{
		}

		/// <summary>Intent constants (ACTION_X, EXTRA_X) and the player's currentActivity.</summary>
		public T GetStatic<T>(string theField)
		{
			if (theField == "currentActivity")
				return (T)(object)new AndroidJavaObject("activity");
			string[] aParts = theField.Split(new[] { '_' }, 2);
			return (T)(object)("android.intent." + aParts[0].ToLower() + "." + aParts[1]);
		}
	}
}
