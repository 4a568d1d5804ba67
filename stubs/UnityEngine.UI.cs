// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): only the members the scripts and the host call.
namespace UnityEngine.UI
{
	public class Graphic : Component
	{
		public Color color = new (1, 1, 1, 1);
	}

	public class Image : Graphic { }
	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Component
	{
		public bool interactable = true;
		public Image image => GetComponent<Image> ();
		public bool IsActive () => gameObject.activeInHierarchy;
		public bool IsInteractable () => interactable;
	}

	public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject (GameObject selected) => currentSelectedGameObject = selected;
	}
}
