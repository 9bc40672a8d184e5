// Stand-in for the Unity engine: AndroidJavaObject (no Java runs here: calls and fields answer default values).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
	}
}
