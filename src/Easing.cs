using UnityEngine;

/// <summary>
/// Easing curves: each maps progress k from 0 to 1 onto 0 to 1.
/// </summary>
public static class Easing {
	public delegate float Func(float k);

	public static float Linear(float k) {
		return k;
	}

	public static class Cubic {
		public static float In(float k) {
			return k * k * k;
		}

		public static float Out(float k) {
			k -= 1f;
			return k * k * k + 1f;
		}
	}

	public static class Quintic {
		public static float In(float k) {
			return k * k * k * k * k;
		}
	}

	/// <summary>
	/// Overshoots past 1 before settling.
	/// </summary>
	public static class Back {
		public static float Out(float k) {
			float s = 1.70158f;
			k -= 1f;
			return k * k * ((s + 1f) * k + s) + 1f;
		}
	}
}
