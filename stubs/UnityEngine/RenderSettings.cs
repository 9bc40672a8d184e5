// Stand-in for the Unity engine: RenderSettings (the scene's ambient light and skybox as plain state).
namespace UnityEngine
{
	public sealed class RenderSettings
	{
		static Color s_Ambient = new Color(0.2f, 0.2f, 0.2f, 1f);

		public static Color ambientLight { get { return s_Ambient; } set { s_Ambient = value; } }
		public static Material skybox { get; set; }
	}
}
