/*
 * Button driven by polling touches and the left mouse button each Update, not by UI pointer
 * events. Input counts only while the global touch flag, tappable, ScreenFade.CanTapScreen and the
 * current Puzzle's focus and allowed-object rules all permit it. A press that begins over the
 * collider fires the JellyTap animation, onTap and the s_tap sound once. onTouch then fires every
 * frame the press stays over the button, and another tap needs all input released first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class EPButton : Entity
{
	public bool interactable = true;

	[SerializeField]
	public ButtonEvent onTap = new ButtonEvent();
	[SerializeField]
	public ButtonEvent onUp = new ButtonEvent();
	[SerializeField]
	public ButtonEvent onTouch = new ButtonEvent();

	[System.Serializable]
	public class ButtonEvent : UnityEvent {}

	private Animator animator;
	private List<GameObject> parents = new List<GameObject>();
	private bool pointerInside;
	private bool pressed;
	
	public G.Purchase purData = null;
	
	protected Vector2 touchPos;
	
	// Sound names
	public string s_tap = "button1";
    private bool tappable = true;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
	
		animator = GetComponent<Animator>();
		AddParent(	transform );
	}
	
	public void Sparkle()
	{
    }

    public void Spasm()
    {

    }

	/// <summary>
	/// Records this object and every ancestor by recursion; it is built once in Start, so later
	/// reparenting is not reflected.
	/// </summary>
	private void AddParent( Transform trans )
	{
		if ( trans != null )
		{
			parents.Add( trans.gameObject );
			AddParent( trans.parent );
		}
	}
	
	Collider2D collider;
	GameObject labelObj;
	Text label;
	
	/// <summary>
	/// Builds the label child on the first call; later calls only replace its text.
	/// </summary>
	public void SetDigits( int n )
	{
		if ( labelObj == null )
		{
			labelObj = new GameObject();
			labelObj.transform.SetParent( transform, false );
			label = labelObj.AddComponent< Text >();
		
			label.font = Resources.Load<Font>( "Font C/Palamecia Shadow" );
			
			label.fontSize = 2;
			
			var rect = label.gameObject.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2( 80, -120 );
			rect.localScale = new Vector2( 0.7f, 0.7f );
			label.horizontalOverflow = HorizontalWrapMode.Overflow;
		}
		label.text = ""+n;
	}

	/// <summary>
	/// Non-tappable buttons get the GrayTint material on their Hole and Button children. Tappable
	/// ones get null, which returns those Images to their default material.
	/// </summary>
	public void Toggle( bool _tappable )
	{
		tappable = _tappable;

		Material mat;
		if (tappable)
		{
			mat = null;
		}
		else
		{
			mat = (Resources.Load("GrayTint") as Material);
		}

		// Get material assignment
		Image img;
		var hole = transform.Find("Hole");
		if ( hole != null )
		{
			img = hole.gameObject.GetComponent<Image>();
			if ( img != null )
			{
				img.material = mat;
			}
		}

		var button = transform.Find("Button");
		if ( button != null )
		{
			img = button.gameObject.GetComponent<Image>();
			if ( img != null )
			{
				img.material = mat;
			}
		}
	}

	private bool ColliderTestFirstHit( Vector2 pos )
	{
		RaycastHit2D hit = Physics2D.Raycast( Camera.main.ScreenToWorldPoint( pos ), Vector2.zero );
				
		collider = GetComponent< Collider2D >();
		if ( hit.collider == collider && collider != null )
		{
			return true;
		}

		return false;
	}

	private Vector2 lastPos;

	/// <summary>
	/// A zero-direction ray tests the point itself, and any hit on this object's collider counts,
	/// even beneath others; ColliderTestFirstHit looks at the first hit only.
	/// </summary>
	private bool ColliderTest( Vector2 pos )
	{
		RaycastHit2D[] hit = Physics2D.RaycastAll( Camera.main.ScreenToWorldPoint( pos ), Vector2.zero );
				
		collider = GetComponent< Collider2D >();

		foreach ( var t in hit )
		{
			if ( t.collider == collider && collider != null )
			{
				return true;
			}
		}

		return false;
	}

	bool temp;

	/// <summary>
	/// Makes the next Update print the six input conditions once.
	/// </summary>
	public void Temp()
	{
		temp = true;
	}
	
	public override void Update()
	{
		base.Update();
		
		bool focus = true;
		bool touchable = true;
		
		// Focus object
		Puzzle puzzle = Puzzle.instance;
		if ( puzzle != null )
		{
			// True when no focus object is set, or when it is this button or one of its ancestors.
			focus = ( puzzle.focusObjectForTouch == null || parents.Contains( puzzle.focusObjectForTouch ) );
			touchable = ( puzzle.allowedTouchObjects == null || puzzle.allowedTouchObjects.Contains( gameObject ) );
		}

		if ( temp )
		{
			print( G.flag_touchInterface );
			print( tappable );
			print( ScreenFade.CanTapScreen() );
			print( focus );
			print( touchable );
			print( puzzle != null && puzzle.CanTap() );

			temp = false;
		}

		if ( G.flag_touchInterface && tappable && ScreenFade.CanTapScreen() && focus && touchable )
		{
			// With no finger and no mouse button down, pressed clears so the next press can tap
			// again.
			if ( !( Input.touchCount > 0 || Input.GetMouseButton(0) ) )
			{
				if ( pressed )
				{
					ColliderTest( lastPos );
				}
				
				pressed = false;
			}

			bool down = false;
			bool pressing = false;
			
			if ( Input.touchCount > 0 )
			{
				for ( int i = 0; i < Input.touchCount; ++i )
				{
					if ( ColliderTest( Input.touches[i].position ) )
					{
						if ( i == 0 )
						{
							lastPos = Input.touches[i].position;
						}
							
						pressing = true;
					}
					
					// Any touch that began this frame sets down, on or off the button; pressing is
					// what ties the event to this collider.
					if ( Input.touches[i].phase == TouchPhase.Began )
					{
						down = true;
					}
				}
			}
		
			// A mouse press on this button counts as down on the frame it begins.
			if ( Input.GetMouseButton(0) && ColliderTest( Input.mousePosition ) )
			{
				lastPos = Input.mousePosition;
				pressing = true;
				down |= Input.GetMouseButtonDown(0);
			}

			if ( pressing )
			{
				// Requiring down means a finger dragged onto the button only fires onTouch, never
				// onTap.
				if ( !pressed && down )
				{
					EPAnim.Apply( gameObject, "JellyTap" );
					onTap.Invoke();
					EPAudio.instance.Play( s_tap );
					
					pressed = true;
				}
				
				onTouch.Invoke();
			}
		}
	}
}
