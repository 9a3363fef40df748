// Stand-in for UnityEngine's Android bridge (Android is not here): each call is printed with its arguments;
// GetStatic<string> gives the field's name, and a call that returns an object gives a new stand-in object.
namespace UnityEngine {

	public class AndroidJavaObject {
		private string name;

		protected AndroidJavaObject (string name, bool quiet) {
			this.name = name;
		}

		public AndroidJavaObject (string className, params object[] args) : this (className, true) {
			Say ("new " + className, args);
		}

		public override string ToString () => name;

		public void Call (string methodName, params object[] args) {
			Say (name + "." + methodName, args);
		}

		public T Call<T> (string methodName, params object[] args) => Answer<T> (Say (name + "." + methodName, args), methodName);

		public T CallStatic<T> (string methodName, params object[] args) => Call<T> (methodName, args);

		public T GetStatic<T> (string fieldName) => Answer<T> (Say (name + "." + fieldName, null), fieldName);

		static string Say (string call, object[] args) {
			string said = args == null ? call : call + "(" + string.Join (", ", args) + ")";
			Debug.Log ("Android: " + said);
			return said;
		}

		static T Answer<T> (string said, string fieldName) {
			// A string result is the member's name here, whereas Unity returns the value from
			// Java.
			return typeof (T) == typeof (string) ? (T)(object)fieldName : (T)(object)new AndroidJavaObject (said, true);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className, true) {
		}
	}
}
