/*
 * Jitters the object around its local position from Awake, fading the offset linearly to zero over
 * maxage seconds. It then restores that position and removes itself, and a preset must set
 * amplitude, frequency and duration first.
 */
using UnityEngine;


public class EPShake : Entity {

	float age, maxage;
	float ampx, ampy, dx, dy;

	public Vector3 pos0;

	public override void Awake() {
		base.Awake();
		pos0 = transform.localPosition;
	}

	public override void Start() {
		base.Start();

	}

	// Update is called once per frame
	public override void Update() {
		base.Update();

		//Age
		age += Time.deltaTime;
		if (age > maxage) {
			transform.localPosition = pos0;
			Destroy(this);
			return;
		}
		float w = age / maxage;

		//Amp
		float amp = Mathf.Lerp(1, 0, w);

		//Horizontal
		float pox = Mathf.Sin(age * dx) * ampx * amp;
		// Neither preset sets ampy, so the vertical offset stays zero for both.
		float poy = Mathf.Cos(age * dy) * ampy * amp;
		transform.localPosition = pos0 + new Vector3(pox, poy, 0);
	}

	public override void OnDestroy() {
		base.OnDestroy();
		transform.localPosition = pos0;
	}


	public void QuickHorizontal() {
		ampx = 0.18f;
		dx = 60;
		maxage = 0.4f;
	}

	public void VeryQuickSmallHorizontal() {
		ampx = 0.1f;
		dx = 80;
		maxage = 0.2f;
	}
}
