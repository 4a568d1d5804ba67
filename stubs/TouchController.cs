// Stand-in for the touch-controls plug-in's TouchController: keeps whether the controls are shown and enabled.
public class TouchController : UnityEngine.MonoBehaviour
{
	public bool shown = true, enabled = true;
	public void ShowController (float fadeTime) => shown = true;
	public void HideController (float fadeTime) => shown = false;
	public void EnableController () => enabled = true;
	public void DisableController () => enabled = false;
}
