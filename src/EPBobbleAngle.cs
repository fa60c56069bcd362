/*
 * Rocks the object about its z axis by sin(t) times angle degrees, with t growing at speed radians
 * per second, so the default speed of 4 gives a period near 1.57 s.
 */
using UnityEngine;

public class EPBobbleAngle : Entity
{
	public float speed = 4;
	public float angle = 8;
	
	//
	// Entity
	//
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
		
		t += speed * Time.deltaTime;
		
		var alpha = Mathf.Sin( t ) * angle;
		
		transform.localEulerAngles = new Vector3( 0, 0, alpha );
	}

	float t;
}
