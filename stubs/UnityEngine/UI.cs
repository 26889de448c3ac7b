// Stand-in for the Unity engine's UI components. It is not the engine: nothing is drawn; each keeps
// the value that the scripts set, and the host prints it.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Slider : Component
	{
		public float value;
	}
}
