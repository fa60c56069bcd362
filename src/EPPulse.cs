using UnityEngine;

public class EPPulse : Entity {


	Vector3 scale0;
	public float amp = 0.2f;
	public float speed = 4.2f;

	// Use this for initialization
	public override void Start() {
		scale0 = transform.localScale;
	}

	// Update is called once per frame
	public override void Update() {

		//0-1
		var s = Mathf.Sin(Time.time * speed);
		// Maps sine from -1..1 to 0..1, so with amp 0.2 the scale swings between 1x and 1.2x of
		// the start scale.
		s = (1 + s) * 0.5f;

		s *= amp;
		s += 1;

		//Assign
		transform.localScale = new Vector3(scale0.x * s, scale0.y * s, 1);
	}
}
