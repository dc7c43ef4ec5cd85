// Engine stand-in, not Unity: the two UI components that the scripts use.
using System;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		float fill = 1;

		/// <summary>Clamped to 0..1 as in Unity.</summary>
		public float fillAmount {
			get => fill;
			set => fill = Math.Clamp(value, 0, 1);
		}
	}

	public class Text : Behaviour {
		public string text;
	}
}
