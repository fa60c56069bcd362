/*
 * Briefly squashes and stretches the object's scale, then restores its base scale and removes
 * itself. A new one replaces any already running and keeps that one's saved base scale.
 */
using UnityEngine;


public class EPSpasm : Entity {

	float t;
	Vector3 scale0;
	public float amp = 1.4f;
	public float speed = 5.5f;

	// Use this for initialization
	public override void Awake() {
		base.Awake();
		scale0 = transform.localScale;

		//Get values from any existing slurping
		var spasms = gameObject.GetComponents<EPSpasm>();
		foreach (var spasm in spasms) {
			if (spasm != null && spasm != this) {
				scale0 = spasm.scale0;
				Destroy(spasm);
			}
		}
	}

	public void Destroy() {
		transform.localScale = scale0;
	}

	public override void Start() {
		base.Start();
	}

	// Update is called once per frame
	public override void LateUpdate() {
		base.LateUpdate();
		t += Time.deltaTime * speed;

		if (t > 1) {
			t = 1;
			transform.localScale = scale0;
			Destroy(this);
			return;
		}

		float t_pi = Mathf.Clamp(t * Mathf.PI, 0, Mathf.PI);
		// Y uses a 1.8 times faster sine clamped at PI, so it peaks near t 0.28 and is back to
		// base by 0.56 while x still swells; with amp 1.4, y peaks at 1.56 times and x at 1.28
		// times.
		float t_pi_fast = Mathf.Clamp(t * Mathf.PI * 1.8f, 0, Mathf.PI);

		float mx = 1 + (Mathf.Sin(t_pi) * 0.2f) * amp;
		float my = 1 + (Mathf.Sin(t_pi_fast) * 0.4f) * amp;
		transform.localScale = new Vector3(scale0.x * mx, scale0.y * my, 1);
	}
}
