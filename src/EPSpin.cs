using UnityEngine;

public class EPSpin : Entity {

	public float speed = -6.00f;
	public float rot = 0;

	// Use this for initialization
	public override void Start() {
		base.Start();
	}

	// Update is called once per frame
	public override void Update() {
		base.Update();
		// Adds speed once per frame, so spin rate depends on frame rate.
		this.rot += speed;
		this.transform.localEulerAngles = new Vector3(0, 0, this.rot);
	}
}
