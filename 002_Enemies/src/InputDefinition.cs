using UnityEngine;
using System;

/// <summary>
/// A controller preset loaded from Resources/Input/Presets: one binding per action, in the order of
/// InputAction from Jump on, since PlayerInputSettings pairs slots and actions by index.
/// </summary>
public class InputDefinition : ScriptableObject
{
	[Serializable]
	public class Binding
	{
		public InputAction action;
		public string primary_binding;
	}

	public Binding[] bindings;
}
