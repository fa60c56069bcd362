/*
 * Scales the object uniformly from its x scale at Start to scale1 over maxTime seconds, shaped by
 * an easing function. It then snaps to scale1, runs the finished callback and destroys either the
 * whole object or only this component.
 */
using UnityEngine;


/// <summary>
/// Scales a sprite towards a target scale
/// </summary>
public class EPScale : Entity {

	public float maxTime = 1;
	public bool destroyOnFinished = true;
	DelEasing easing;

	public delegate float DelEasing(float k);
	public delegate void DelFinished();
	public DelFinished finished = null;

	float age = 0;
	Vector3 scale0;
	public float scale1;

	// Use this for initialization
	public override void Start() {
		base.Start();
		scale0 = transform.localScale;

		// Linear easing applies when Set was not called, or passed no easing, before Start.
		if (easing == null) {
			easing = Easing.Linear;
		}
	}

	// Update is called once per frame
	public override void Update() {
		base.Update();
		age += Time.deltaTime;
		if (age > maxTime) {

			//Finish
			transform.localScale = new Vector3(scale1, scale1, 1);

			if (finished != null) {
				finished();
			}

			if (destroyOnFinished) {
				Destroy(gameObject);
			} else {
				Destroy(this);
			}
		}
		else {
			float t = age / maxTime;
			float ease = easing(t);
			// Only scale0.x is used, so a non-uniform start ends uniform: at age 0.5 of maxTime 1,
			// linear easing from 1 to 3 gives 2.
			float sc = Mathf.Lerp(scale0.x, scale1, ease);
			transform.localScale = new Vector3(sc, sc, 1);
		}
	}


	public void Set(float time = 1, DelEasing ease = null) {
		maxTime = time;
		easing = ease;
	}
}
