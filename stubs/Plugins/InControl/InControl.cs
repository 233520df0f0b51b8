// Stand-in for InControl (outside library): one controller, fed by the typed command `pad NAME`.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		readonly HashSet<int> pressFrames = new HashSet<int>();

		public bool IsPressed { get { return pressFrames.Contains(Time.frameCount); } }
		public bool WasPressed { get { return pressFrames.Contains(Time.frameCount); } }
		public bool WasReleased { get { return pressFrames.Contains(Time.frameCount - 1); } }

		internal void Press(int frame) { pressFrames.Add(frame); }
	}

	public class InputDevice
	{
		public string Name, Meta;
		public InputControl Action1 = new InputControl(), Action2 = new InputControl(), Action3 = new InputControl(), Action4 = new InputControl(),
			AnyButton = new InputControl(), Command = new InputControl(),
			DPadUp = new InputControl(), DPadDown = new InputControl(), DPadLeft = new InputControl(), DPadRight = new InputControl(),
			LeftBumper = new InputControl(), RightBumper = new InputControl(), LeftTrigger = new InputControl(), RightTrigger = new InputControl(),
			LeftStickButton = new InputControl(), RightStickButton = new InputControl();

		public InputDevice(string name)
		{
			Name = name;
			Meta = name;
		}
	}

	public static class InputManager
	{
		public static event Action<InputDevice> OnActiveDeviceChanged, OnDeviceAttached, OnDeviceDetached;

		static InputDevice pad;
		static int nextFrame, lastFrame;

		public static void RegisterCommands() { EngineHost.Commands["pad"] = Pad; }

		// Like `tap`: the control is down on the next frame that runs and up on the one after; presses queue up.
		// The first `pad` (again after EngineHost.Boot restarts the clock) attaches the controller.
		static void Pad(string[] args)
		{
			var field = typeof(InputDevice).GetField(args[0]);
			if (field == null || field.FieldType != typeof(InputControl))
				throw new ArgumentException("No pad control " + args[0]);
			if (pad == null || Time.frameCount < lastFrame)
			{
				pad = new InputDevice("Controller");
				nextFrame = 0;
				if (OnDeviceAttached != null) OnDeviceAttached(pad);
				if (OnActiveDeviceChanged != null) OnActiveDeviceChanged(pad);
			}
			nextFrame = Math.Max(nextFrame, Time.frameCount + 1);
			((InputControl)field.GetValue(pad)).Press(nextFrame);
			pad.AnyButton.Press(nextFrame);
			nextFrame += 2;
			lastFrame = Time.frameCount;
		}
	}
}
