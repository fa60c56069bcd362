using UnityEngine;

/// <summary>
/// A letter shown as its sprite from G.sprites on a child object; the empty type shows nothing.
/// </summary>
public class Letter : Entity {
	public G.ELetter type { get; private set; }

	private SpriteRenderer rend;

	public override void Awake() {
		base.Awake();
		GameObject sprite = Fensatia.CreateSpriteGameObject((Sprite)null, gameObject);
		sprite.name = "Sprite";
		rend = sprite.GetComponent<SpriteRenderer>();
	}

	public void SetType(G.ELetter _type) {
		type = _type;
		int font = G.letterTypes[(int)type].fontID;
		rend.sprite = font >= 0 ? G.sprites[font] : null;
	}

	public void SetScale(float scale) {
		rend.transform.localScale = new Vector3(scale, scale, 1);
	}

	public void Nudge(Vector3 offset) {
		rend.transform.localPosition += offset;
	}
}
