// Stand-in for the Unity engine: TextMesh, GUIElement, GUIText, GUITexture (text and textures as plain state).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1f;
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
