/*
 * Wobbles the object around a rest position. Regen records the current local position and draws
 * random phases and rate factors. Update then offsets each axis by a sine plus a cosine of time,
 * scaled by amp. DampenAndDie hands the return to pos0 over to EPInterp and removes this
 * component.
 */
using UnityEngine;

public class EPBobble : Entity
{
	public float speed = 3;
	public float amp = 0.1f;

	//
	// Properties
	//
	
	public Vector3 pos0 { get; private set; }
	
	//
	// Entity
	//
	public override void Awake()
	{
		base.Awake();
		Regen();
	}
	
	/// <summary>
	/// Call again after moving the object so it bobs around its new place.
	/// </summary>
	public void Regen()
	{
		pos0 = Fensatia.LocalPosition( gameObject );

		phi1 = Fensatia.RandomRange( 0, 10 );
		phi2 = Fensatia.RandomRange( 0, 10 );
		phi3 = Fensatia.RandomRange( 0, 10 );
		phi4 = Fensatia.RandomRange( 0, 10 );
		lambda1 = Fensatia.RandomRange( 0.7f, 1.2f );
		lambda2 = Fensatia.RandomRange( 1.0f, 1.5f );
		lambda3 = Fensatia.RandomRange( 0.7f, 1.2f );
		lambda4 = Fensatia.RandomRange( 1.0f, 1.5f );
	}
	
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
		
		// Each sum lies in -2..2, so with amp 0.1 the offset stays within 0.2 on each axis.
		var x = Mathf.Sin( phi1 + Time.time * speed * lambda1 ) + Mathf.Cos( phi2 + Time.time * speed * lambda2 );
		var y = Mathf.Sin( phi3 + Time.time * speed * lambda3 ) + Mathf.Cos( phi4 + Time.time * speed * lambda4 );
		
		Fensatia.SetLocalPosition( gameObject, pos0 + new Vector3( x * amp, y * amp ) );
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		Fensatia.SetLocalPosition( gameObject, pos0 );
	}
	
	public void DampenAndDie()
	{
		Fensatia.SingleComponent< EPInterp >( gameObject ).Set( pos0, 0.15f, Easing.Linear );
		Destroy( this );
	}
	
	private float phi1;
	private float phi2;
	private float phi3;
	private float phi4;
	private float lambda1;
	private float lambda2;
	private float lambda3;
	private float lambda4;

	private bool dampening;
	private float dampen;
}
