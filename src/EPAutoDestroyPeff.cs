/*
 * Removes its object once all collected particle systems have finished. Awake gathers the object's
 * own ParticleSystem and those on its direct children. Update checks them every G.slowCheckDelay
 * seconds and destroys the object when none is alive, and StopAll halts them so removal follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class EPAutoDestroyPeff : Entity
{
	public override void Awake()
	{
		base.Awake();
		
		peff = GetComponent<ParticleSystem>();
		for ( int i = 0; i < transform.childCount; ++i )
		{
			var t = transform.GetChild( i );
			var childPeff = t.gameObject.GetComponent<ParticleSystem>();
			if ( childPeff != null )
			{
				peffs.Add( childPeff );
			}
		}

		// Null entries are allowed; StopAll and Update skip them.
		peffs.Add( peff );
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public void StopAll()
	{
		foreach ( var peff in peffs )
		{
			if ( peff != null )
			{
				peff.Stop();
			}
		}
	}
	
	void Update()
	{
		base.Update();
		
		if ( nextCheck < Time.time )
		{
			// If the peff isn't alive, destroy the object.
			bool isAlive = false;
			foreach ( var p in peffs )
			{
				if ( p != null && p.IsAlive() )
				{
					isAlive = true;
				}
			}
			
			if ( !isAlive )
			{
				Destroy( gameObject );
			}
			
			nextCheck = Time.time + G.slowCheckDelay;
		}
	}

	private List< ParticleSystem > peffs = new List<ParticleSystem>();
	private ParticleSystem peff;
	private float nextCheck;
}
