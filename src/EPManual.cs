/*
 * Each frame after the base update, invokes onupdate with itself, so the callback can keep state
 * in iota1 and lambda1.
 */
using UnityEngine;


public class EPManual : Entity {

	
	public int iota1;
	public float lambda1;

	public delegate void OnUpdate(EPManual thing);
	public OnUpdate onupdate;

	public override void Start() {
		base.Start();
	}

	public override void Update() {
		base.Update();
		if (onupdate != null) {
			onupdate.Invoke(this);
		}
	}
}
