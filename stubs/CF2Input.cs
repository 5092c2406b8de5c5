// Stand-in for ControlFreak2's CF2Input, a touch and gamepad input asset: in place of a device, the host
// (the example or a test) sets the stick's axes and presses buttons, and the project reads them.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
	public static class CF2Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, int> buttonDownFrames = new Dictionary<string, int>();

		public static float GetAxis(string name) => axes.TryGetValue(name, out float value) ? value : 0;
		public static float GetAxisRaw(string name) => GetAxis(name);
		// True only in the frame in which the button went down
		public static bool GetButtonDown(string name) => buttonDownFrames.TryGetValue(name, out int frame) && frame == Time.frameCount;

		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void PressButton(string name) => buttonDownFrames[name] = Time.frameCount;
	}
}
