/*
 * Drives one level tile on a stage map. Set takes a saved level record and a stage index, hides
 * every decoration child, then shows either the lock and cloud, or the puzzle's letters or one
 * icon for the level type. OnTap handles taps in one of three ways: a locked tile spends one key
 * and flies a key sprite onto itself, whose finish calls UnlockFinal; an opened tile loads its
 * puzzle, enters the next set through the portal, or pays out coins as a bonus. Awake must run
 * before Set because Set uses the cached children, and Set must run before any tap because OnTap
 * reads saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Fabric;
using System;
using UnityEngine.Analytics;
using Spine.Unity;

public class LevelButton : Entity {

	/// <summary>
	/// Registry of live tiles; Awake adds each instance and OnDestroy removes it.
	/// </summary>
	public static List<LevelButton> all = new List<LevelButton>();

	EPButton button;

	int stageIndex;

	List<GameObject> letters;

	public G.SavedPuzzle puzzle;
	
	GameObject lockObj;
	GameObject cloud;
	SaveData._Level saved;
	GameObject portal;
	GameObject crown;
	GameObject strawberry;
	GameObject seastar;
	GameObject teddy;
	GameObject clover;
	GameObject portalPopupObj;
	bool opened;
	GameObject flyKey;
	
	public override void Awake() {
		base.Awake();
		all.Add(this);
		transform.SetParent(Puzzle.instance.canvas.transform, false);
		
		letters = new List<GameObject>();
		
		lockObj = transform.Find("Lock").gameObject;
		// Gathers every child named "Letter" in child order; ShowLetters indexes this list
		// directly, so the prefab needs at least as many Letter children as the longest word
		// shown, up to five.
		for (int j = transform.childCount, i = 0; i < j; i++) {
			GameObject item = transform.GetChild(i).gameObject;
			if (item.name == "Letter") letters.Add(item);
		}
		
		cloud = transform.Find("Cloud").gameObject;
		
		crown = transform.Find("Crown").gameObject;
		strawberry = transform.Find("Strawberry").gameObject;
		seastar = transform.Find("SeaStar").gameObject;
		teddy = transform.Find("Teddy").gameObject;
		clover = transform.Find("Clover").gameObject;
		portal = transform.Find("Portal").gameObject;
		
		button = gameObject.GetComponent<EPButton>();
		button.onTap.AddListener(OnTap);
	}
	public override void OnDestroy() {
		base.OnDestroy();
		all.Remove(this);
		
		// The flying key and the portal popup are parented to the canvas rather than to this tile,
		// so they would outlive it unless destroyed here.
		if (flyKey != null) Destroy(flyKey);
		
		if (portalPopupObj != null) Destroy(portalPopupObj);
	}

	public override void Start() {
		base.Start();
	}
	
	public override void Update() {
		base.Update();

	}
	
	/// <summary>
	/// Runs when the key animation ends, and re-runs Set so the tile, now unlocked, reveals its
	/// contents.
	/// </summary>
	void UnlockFinal() {
		EPAudio.instance.Play(EPAudio.instance.keyunlocks);
		lockObj.SetActive(false);
		var peff = CreateExplodePeff("peffs/WhiteCloud");
		peff.transform.position = transform.position;
		Set(saved, stageIndex);
		opened = true;
		EPAnim.Apply(gameObject, EPAnim.JellyAppear);
	}
	
	void OnTap() {
		if (saved.won) return;
		
		Puzzle puzz = Puzzle.instance;
		if (!saved.unlocked) {
			// Without a spare key nothing changes and the player gets the no-keys alert instead.
			if (puzz.CanAffordKeys(1)) {
				puzz.SpendKeys(1, true);
				// unlocked is set now but opened stays false until UnlockFinal, so a second tap
				// during the key's flight matches neither branch and spends no second key.
				saved.unlocked = true;
				flyKey = Instantiate(Resources.Load("Key")) as GameObject;
				flyKey.name = "flyKey";
				flyKey.transform.SetParent(Puzzle.instance.canvas.transform);
				flyKey.transform.localScale = new Vector3(0.6011076f, 0.6011076f, 0.6011076f);
				Fensatia.MoveTo(flyKey, Puzzle.instance.topKeysKey);
				EPInterp interp = flyKey.AddComponent<EPInterp>();
				// The key starts at the top key counter and is animated by the offset from there
				// to this tile, with a random extra spin of up to 80 degrees either way.
				Vector2 offset = Fensatia.AnchoredPosition(flyKey.GetComponent<RectTransform>(), this.GetComponent<RectTransform>());
				interp.Set(offset, 0.6f, Easing.Cubic.Out, true);
				interp.rot1 = flyKey.transform.eulerAngles.z + Fensatia.RandomRange(-80, 80);
				interp.onfinish = this.OnKeyFinish;
				
				// Writes the spent key to the save at once; save:false leaves nsaved uncounted.
				puzz.SaveGame(save:false);
			}
			else {
				puzz.AlertNoKeys();
			}
		}
		else if (opened) {
			if (saved.etype == SaveData.ELevel.Puzzle) {
				Puzzle.instance.Load(saved.puzzleIndex, stageIndex);
			}
			else if (saved.etype == SaveData.ELevel.Portal) {
				// The portal only works once at most one level in the set is still unwon, the
				// portal itself; the debug flag bypasses this.
				if (SaveData.instance.NumLevelsNotWon() <= 1 || EPDebug.instance.allowPortal) {
					EPAudio.instance.Play(EPAudio.instance.enterportal, bus:EPAudio.Bus.SFX);
					Puzzle.instance.NextSet();
				}
				else if (portalPopupObj == null) {
					EPAudio.instance.Play(EPAudio.instance.badnotice, bus:EPAudio.Bus.SFX);
					portalPopupObj = Instantiate(Resources.Load("PortalPopup")) as GameObject;
					Puzzle.instance.focusObjectForTouch = portalPopupObj;
					portalPopupObj.transform.SetParent(Puzzle.instance.canvas.transform, false);
				}
				
			}

			else {
				
				// Non-puzzle, non-portal levels are bonus levels paying 13 to 35 coins (RandomInt
				// includes its upper bound), and they are then marked won so later taps return early.
				int num = Fensatia.RandomInt(13, 35);
				for (int i = 0; i < num; i++)
				{
					Puzzle.instance.CreateRewardCoin(this.GetComponent<RectTransform>(), true);
				}
				
				saved.won = true;
				// Re-running Set with won true hides the bonus icon and leaves the tile empty.
				Set(saved, stageIndex);
				
				EPAudio.instance.Play(EPAudio.instance.dropgold, bus:EPAudio.Bus.SFX);
				EPAudio.instance.Play(EPAudio.instance.bonusChime2, bus:EPAudio.Bus.SFX);
			}
		}
	}

	/// <summary>
	/// Places a letter on a circle around the tile centre at angle ang in radians and distance rad,
	/// then sizes it from its shadowed sprite: a 40 by 50 pixel sprite becomes 54 by 67.5.
	/// </summary>
	void MoveLetter(GameObject letter, float ang, float rad, G.ELetter type = G.ELetter.A) {
		Vector3 pos = new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0) * rad;
		letter.SetLocalPosition(pos);
		letter.GetComponent<EPBobble>().Regen();
		
		G.LetterType def = G.letterTypes[(int) type];
		var img = letter.GetComponent<Image>();
		var spr = G.spritesShadowed[def.fontID];
		img.sprite = spr;
		img.rectTransform.localScale = new Vector3(spr.rect.width, spr.rect.height, 1) * 1.35f;
	}
	/// <summary>
	/// With a null word every letter is hidden; otherwise the first n letters are shown and spread
	/// evenly around the centre, turned by one random angle so tiles differ. Lengths other than two
	/// to five are made visible but not placed, and letters past n are not hidden here, which is
	/// why Set clears them first.
	/// </summary>
	void ShowLetters(string s = null) {
		if (s != null) {
			int n = s.Length;
			for (int i = 0; i < n; i++)
			{
				letters[i].SetActive(true);
			}
			
			float rnd = Fensatia.RandomAngle();
			if (n == 2) {
				float rad = 60;
				MoveLetter(letters[0], 0 + rnd								, rad, G.LetterTypeByString(s.Substring(0, 1)).evalue);
				MoveLetter(letters[1], Mathf.PI + rnd						, rad, G.LetterTypeByString(s.Substring(1, 1)).evalue);
			}
			else if (n == 3) {
				float rad = 65;
				MoveLetter(letters[0], 0 + rnd								, rad, G.LetterTypeByString(s.Substring(0, 1)).evalue);
				MoveLetter(letters[1], Mathf.PI * 2 / 3 + rnd				, rad, G.LetterTypeByString(s.Substring(1, 1)).evalue);
				MoveLetter(letters[2], Mathf.PI * 4 / 3 + rnd				, rad, G.LetterTypeByString(s.Substring(2, 1)).evalue);
			}
			else if (n == 4) {
				float rad = 65;
				MoveLetter(letters[0], 0 + rnd								, rad, G.LetterTypeByString(s.Substring(0, 1)).evalue);
				MoveLetter(letters[1], Mathf.PI * 1 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(1, 1)).evalue);
				MoveLetter(letters[2], Mathf.PI * 2 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(2, 1)).evalue);
				MoveLetter(letters[3], Mathf.PI * 3 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(3, 1)).evalue);
			}
			else if (n == 5) {
				float rad = 62;
				MoveLetter(letters[0], 0 				+ rnd				, rad, G.LetterTypeByString(s.Substring(0, 1)).evalue);
				MoveLetter(letters[1], Mathf.PI * 1 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(1, 1)).evalue);
				MoveLetter(letters[2], Mathf.PI * 2 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(2, 1)).evalue);
				MoveLetter(letters[3], Mathf.PI * 3 / 2 + rnd				, rad, G.LetterTypeByString(s.Substring(3, 1)).evalue);
				// The fifth letter has radius zero, so it sits at the centre while the other four
				// form a square around it.
				MoveLetter(letters[4], Mathf.PI * 3 / 2 + rnd				, 0, G.LetterTypeByString(s.Substring(4, 1)).evalue);
			}
		}
		else {
			foreach (var item in letters)
			{
				item.SetActive(false);
			}
		}
	}
	
	void OnKeyFinish(EPInterp terp) {
		UnlockFinal();
	}
	
	
	/// <summary>
	/// Branch order matters: won comes first and shows nothing, so a won puzzle keeps its letters
	/// hidden; only unwon levels reach the lock check.
	/// </summary>
	public void Set(SaveData._Level _level, int _stageIndex) {
		saved = _level;
		stageIndex = _stageIndex;
		crown.SetActive(false);
		strawberry.SetActive(false);
		teddy.SetActive(false);
		clover.SetActive(false);
		seastar.SetActive(false);
		cloud.SetActive(false);
		lockObj.SetActive(false);
		portal.SetActive(false);
		ShowLetters(null);
		if (saved.won) {
			opened = true;
		}
		else if (!saved.unlocked) {
			ShowLetters(null);
			lockObj.SetActive(true);
			cloud.SetActive(true);
		}
		else {
			opened = true;
			if (saved.etype == SaveData.ELevel.Puzzle) {
				// Looks the puzzle up by saved.puzzleIndex, which must be a valid index into
				// G.savedPuzzles.
				puzzle = G.savedPuzzles[saved.puzzleIndex];
				if (!saved.unlocked) {
					
					lockObj.SetActive(true);
				}
				else {
					ShowLetters(puzzle.letters);
				}
			}
			else if (saved.etype == SaveData.ELevel.Crown) {
				crown.SetActive(true);
			}
			else if (saved.etype == SaveData.ELevel.SeaStar) {
				seastar.SetActive(true);
			}
			else if (saved.etype == SaveData.ELevel.Strawberry) {
				strawberry.SetActive(true);
			}
			else if (saved.etype == SaveData.ELevel.Teddy) {
				teddy.SetActive(true);
			}
			else if (saved.etype == SaveData.ELevel.Clover) {
				clover.SetActive(true);
			}
			else if (saved.etype == SaveData.ELevel.Portal) {
				portal.SetActive(true);
			}
		}
	}
	
}
