// Stand-in for the touch-controls plug-in's CFInput: reads the engine stand-in's Input.
public static class CFInput
{
	public static bool GetButtonDown (string name) => UnityEngine.Input.GetButtonDown (name);
	public static bool GetButtonUp (string name) => UnityEngine.Input.GetButtonUp (name);
}
