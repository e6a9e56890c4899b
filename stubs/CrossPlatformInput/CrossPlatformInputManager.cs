// Stand-in for the standard assets' CrossPlatformInputManager: it hands on to the engine stand-in's Input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static bool GetButton(string name) => Input.GetButton(name);
		public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
		public static float GetAxisRaw(string name) => Input.GetAxisRaw(name);
	}
}
