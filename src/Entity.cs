using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's behaviours. Every live entity hears, through OnOtherDestroy, of each other
/// entity that is destroyed.
/// </summary>
public class Entity : MonoBehaviour {
	private static List<Entity> listening = new List<Entity>();

	/// <summary>
	/// Only entities that override OnOtherDestroy have anything to hear, so only they are told.
	/// </summary>
	public virtual void Awake() {
		if (GetType().GetMethod("OnOtherDestroy").DeclaringType != typeof(Entity)) {
			listening.Add(this);
		}
	}

	public virtual void Start() {
	}

	public virtual void Update() {
	}

	public virtual void LateUpdate() {
	}

	/// <summary>
	/// Entities gone without passing through here are dropped from the list first.
	/// </summary>
	public virtual void OnDestroy() {
		listening.Remove(this);
		listening.RemoveAll(e => e == null);
		foreach (var e in listening.ToArray()) {
			if (e != null) {
				e.OnOtherDestroy(this);
			}
		}
	}

	public virtual void OnOtherDestroy(Entity other) {
	}

	/// <summary>
	/// Instantiates the particle prefab at that world position and scale.
	/// </summary>
	public ParticleSystem CreateExplodePeff(string path, float x = 0, float y = 0, float z = 0, float scale = 1) {
		GameObject obj = Instantiate(Resources.Load(path)) as GameObject;
		obj.transform.position = new Vector3(x, y, z);
		obj.transform.localScale = new Vector3(scale, scale, scale);
		return obj.GetComponent<ParticleSystem>();
	}
}
