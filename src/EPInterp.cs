using UnityEngine;

/// <summary>
/// Class for juice stuff. 
/// Methods are used for their side effects.
/// </summary>
public class EPInterp : Entity {

	Easing.Func easing;
	float t;
	float dt;

	Vector3 pos0;
	public Vector3 pos1 { get; private set; }

	float rot0;
	public float rot1;

	public float scale1x { get; private set; }
	public float scale1y { get; private set; }
	float scale0x;
	float scale0y;
	bool scale = false;

	bool tangent = false;
	float tangent_x;
	float tangent_y;

	bool destroyAfter;

	Vector3 pathPos;

	bool explode = false;
	Vector3 explodeVel;
	Vector3 explodePos;

	GameObject movingObj = null;

	// Initialize
	public override void Awake() {
		base.Awake();
		this.rect = GetComponent<RectTransform>();
	}

	public override void OnOtherDestroy(Entity entity) {
		if (movingObj != null && entity.gameObject == movingObj) {
			// The target was stored as an offset from the moving object, so its last position is
			// folded in to freeze an absolute target before the reference is dropped.
			pos1 += Fensatia.LocalPosition(movingObj);
			movingObj = null;
		}
	}

	public override void OnDestroy() {
		base.OnDestroy();
	}

	// Use this for initialization
	public override void Start() {
		base.Start();
	}

	public delegate void OnFinish(EPInterp terp);
	public OnFinish onfinish;

	RectTransform rect;
	public float delay = 0;

	/// <summary>
	/// Skip interpolation, 
	/// </summary>
	public void ForceFinish() {
		t = 1;
		this.Update();
	}

	// Update is called once per frame
	public override void Update() {
		base.Update();

		//Delay some
		if (delay > 0) {
			delay -= Time.deltaTime;
			return;
		}

		//Interpolate
		bool finished = false;
		// dt is 1/dur, so t reaches 1 after dur seconds; with dur = 0.5, dt = 2 and a 0.25 s frame
		// advances t by 0.5.
		t += dt * Time.deltaTime;
		// t is clamped so the easing sees exactly 1 on the last frame and the end pose lands on
		// the target.
		if (t >= 1f) {
			t = 1f;
			finished = true;
		}

		//Linear interpolation
		float v = easing(t);
		Vector3 localTargetPos = this.pos1;
		if (movingObj != null) {
			Vector3 movingPos = Fensatia.LocalPosition(movingObj);
			// With a moving object, pos1 acts as an offset from that object's current local
			// position, re-read every frame so the path follows it.
			localTargetPos = new Vector3(movingPos.x + localTargetPos.x, movingPos.y + localTargetPos.y, pos1.z);
		}
		this.pathPos.x = Mathf.Lerp(pos0.x, localTargetPos.x, v);
		this.pathPos.y = Mathf.Lerp(pos0.y, localTargetPos.y, v);

		//Bending
		if (tangent) {
			// sin²(πv) is 0 at both ends and 1 at v = 0.5, so the bend pulls the path sideways
			// mid-flight but still starts at pos0 and ends on the target.
			float d = Mathf.Sin(v * 3.141592654f);
			this.pathPos.x += tangent_x * (d * d);
			this.pathPos.y += tangent_y * (d * d);
		}

		//Explosion
		if (explode) {
			// The burst drifts freely by velocity, while a quintic-in blend on t keeps it near the
			// burst early and snaps it onto the target near the end.
			explodePos += explodeVel * Time.deltaTime;
			var explodeLerp = Fensatia.Saturate(t);
			explodeLerp = Easing.Quintic.In(explodeLerp);
			float xx = Mathf.Lerp(pos0.x + explodePos.x, localTargetPos.x, explodeLerp);
			float yy = Mathf.Lerp(pos0.y + explodePos.y, localTargetPos.y, explodeLerp);
			var explodeLerpPos = new Vector3(xx, yy, transform.localPosition.z);
			Fensatia.SetLocalPosition(gameObject, explodeLerpPos);
		} 
		else {
			var vvv = new Vector3(pathPos.x, pathPos.y, transform.localPosition.z);
			Fensatia.SetLocalPosition(gameObject, vvv);
		}

		//Scale
		if (scale) {
			this.transform.localScale = new Vector3(Mathf.Lerp(scale0x, scale1x, v), Mathf.Lerp(scale0y, scale1y, v), 1);
		}

		//Rotation
		this.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(rot0, rot1, v));

		//Call finish function
		if (finished) {
			// onfinish runs before the destroy calls so the callback still sees a live component
			// and object.
			if (onfinish != null) {
				onfinish.Invoke(this);
			}

			// Destroy is deferred to the end of the frame, so the rest of this Update still
			// completes.
			if (destroyAfter) {
				Destroy(this.gameObject);
			} else {
				Destroy(this);
			}
		}

	}

	/// <summary>
	/// Reset start position/scale/rot
	/// </summary>
	/// <param name="dur"></param>
	/// <param name="ease"></param>
	/// <param name="destroyAfterInterp"></param>
	public void Reset(float dur, Easing.Func ease, bool destroyAfterInterp = false) {

		//Common
		this.destroyAfter = destroyAfterInterp;
		this.t = 0;
		// dur of 0 gives an infinite dt, so the first frame finishes at once.
		dt = 1f / dur;
		this.easing = ease;

		//Pos, vel
		this.pos0 = Fensatia.LocalPosition(this.gameObject);
		this.pos1 = Fensatia.LocalPosition(this.gameObject);

		//Rot
		this.rot0 = this.transform.localEulerAngles.z;
		this.rot1 = this.transform.localEulerAngles.z;

		//Scale
		this.scale0x = this.transform.localScale.x;
		this.scale0y = this.transform.localScale.y;
		this.scale1x = this.transform.localScale.x;
		this.scale1y = this.transform.localScale.y;
		this.easing = ease;

		t = 0;
		dt = 1f / dur;
	}

	/// <summary>
	/// Set some parameters and destroy EPInter things that may be running
	/// </summary>
	public void Set(Vector3 pos, float dur, Easing.Func ease, bool destroyAfterInterp = false, float _delay = 0) {
		delay = _delay;
		this.destroyAfter = destroyAfterInterp;

		//Destroy other interpolations
		var otherInterps = this.gameObject.GetComponents<EPInterp>();
		foreach (var interp in otherInterps) {
			if (interp != null && interp != this) {
				pos0 = Fensatia.LocalPosition(this.gameObject);
				// The removed tween's end scale is applied first, so this tween starts from where
				// that one would have ended.
				transform.localScale = new Vector3(interp.scale1x, interp.scale1y, 1);
				Destroy(interp);
			}
		}

		//Pos, vel
		pos0 = Fensatia.LocalPosition(this.gameObject);

		//Rot
		this.rot0 = this.transform.localEulerAngles.z;
		this.rot1 = this.transform.localEulerAngles.z;

		//Scale
		this.scale0x = this.transform.localScale.x;
		this.scale0y = this.transform.localScale.y;
		this.scale1x = this.transform.localScale.x;
		this.scale1y = this.transform.localScale.y;

		//Setup
		pos1 = pos;
		this.easing = ease;
		t = 0;
		dt = 1f / dur;
	}

	/// <summary>
	/// Make the path between pos0 and pos1 a bezier-y thing
	/// </summary>
	/// <param name="_tangent"></param>
	public void Bend(float _tangent = 0) {
		if (Mathf.Abs(_tangent) > 0.0001f) {
			this.tangent = true;
			var dif = pos1 - pos0;
			// The offset is pos1 - pos0 turned a quarter turn, scaled by _tangent; Set must run
			// first so pos1 holds the target.
			tangent_x = -dif.y * _tangent;
			tangent_y = dif.x * _tangent;
		}
	}

	/// <summary>
	/// Explode up
	/// </summary>
	public void ExplodeUp(float magnitude) {
		explode = true;
		// Angles between -π/3 and -2π/3; negating the sine gives a positive y, so the burst points
		// upward within 30° of vertical.
		float angle = Fensatia.RandomRange(-0.3333f, -0.6666f) * Mathf.PI;
		explodeVel = new Vector3(Mathf.Cos(angle), -Mathf.Sin(angle)) * magnitude;
	}

	/// <summary>
	/// Explode!
	/// </summary>
	public void Explode(float magnitude) {
		explode = true;
		var randomDir = Fensatia.RandomDirection(magnitude);
		explodeVel = randomDir;
	}

	/// <summary>
	/// Terminal position: set target game object
	/// </summary>
	public void SetPos1ToGameObject(GameObject obj) {
		this.movingObj = obj;
	}

	/// <summary>
	/// Set end scale: multiply relative to start scale
	/// </summary>
	public void SetScale1Rel(float sc) {
		// Multiplies the current end scale, so calling it twice compounds, and it must follow Set
		// or Reset.
		this.scale1x *= sc;
		this.scale1y *= sc;
		this.scale = true;
	}

	/// <summary>
	/// Set end scale
	/// </summary>
	/// <param name="sc"></param>
	public void SetScale1Abs(float sc) {
		this.scale1x = sc;
		this.scale1y = sc;
		this.scale = true;
	}
}
