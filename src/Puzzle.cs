using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Runs the game: the stage select, the board of the puzzle being played, the coins and keys, and
/// the popups. The objects it works with are found by name in the main layout.
/// </summary>
public class Puzzle : Entity {
	public static Puzzle instance;

	public static int maxcoins = 99999;

	public GameObject canvas;
	public GameObject canvasFront;
	public GameObject topKeysKey;

	/// <summary>
	/// While set, only buttons under this object take taps; while allowedTouchObjects is set, only
	/// those objects do.
	/// </summary>
	public GameObject focusObjectForTouch;
	public HashSet<GameObject> allowedTouchObjects;

	public CoinsPopup popupCoins;
	public KeysPopup popupKeys;

	public G.SavedPuzzle currSaved;
	public List<string> bonusWords = new List<string>();
	public bool magging;

	private GameObject board;
	private GameObject grid;
	private GameObject wheel;
	private GameObject pieces;
	private GameObject coinsIcon;
	private GameObject bonusButton;
	private Text coinsText;
	private Text keysText;
	private Text inputText;
	private Text bonusText;
	private EPButton magButton;
	private EPButton wandButton;

	private List<Piece> pieceList = new List<Piece>();
	private string input = "";
	private int stageIndex = -1;
	private int bonusCoins;
	private bool winning;
	private bool handTip;

	public override void Awake() {
		base.Awake();
		instance = this;

		canvas = GameObject.Find("Canvas");
		canvasFront = GameObject.Find("CanvasFront");
		topKeysKey = canvas.transform.Find("HUD/KeysButton/Key").gameObject;
		coinsIcon = canvas.transform.Find("HUD/CoinsButton/Coin").gameObject;
		coinsText = canvas.transform.Find("HUD/CoinsButton/Count").GetComponent<Text>();
		keysText = canvas.transform.Find("HUD/KeysButton/Count").GetComponent<Text>();

		board = canvas.transform.Find("Board").gameObject;
		grid = board.transform.Find("Grid").gameObject;
		wheel = board.transform.Find("Wheel").gameObject;
		pieces = board.transform.Find("Pieces").gameObject;
		inputText = board.transform.Find("InputRow").GetComponent<Text>();
		bonusButton = board.transform.Find("BonusWordsButton").gameObject;
		bonusText = bonusButton.transform.Find("Count").GetComponent<Text>();
	}

	/// <summary>
	/// Loads the words, the saved puzzles and the save file (a new game without one), then shows
	/// the stage select.
	/// </summary>
	public override void Start() {
		base.Start();

		G.flag_loadDictionaries = true;
		G.flag_touchInterface = true;
		Dic.Init();
		DicBig.Init();
		G.LoadSavedPuzzles();
		G.Init();

		Button("HUD/CoinsButton", delegate { OpenPopup("CoinsPopup"); });
		Button("HUD/KeysButton", delegate { OpenPopup("KeysPopup"); });
		Button("HUD/OptionsButton", delegate { OpenPopup("Options"); });
		Button("Board/BonusWordsButton", delegate { OpenPopup("BonusWordsPopup").GetComponent<BonusWordsPopup>().ReAddWords(); });
		Button("Board/BackButton", delegate { SaveGame(); ReturnToLevelSelect(); });
		magButton = Button("Board/MagButton", OnMag);
		wandButton = Button("Board/WandButton", OnWand);

		EPAudio.instance.CheckVolumes();
		EPAudio.instance.PlayTrack(EPAudio.instance.track1);

		if (File.Exists(SavePath())) {
			SaveData.instance = new SaveData();
			SaveData.instance.LoadJson(File.ReadAllText(SavePath()));
			DoLevelSelect();
		}
		else {
			NewGame();
		}
	}

	public override void Update() {
		base.Update();
		coinsText.text = "" + SaveData.instance.ncoins;
		keysText.text = "" + SaveData.instance.nkeys;

		// The hand tip lasts until the first level is unlocked.
		if (SaveData.instance.levels.Exists(l => l.unlocked)) {
			StopHandTip();
		}
	}

	private void OnApplicationQuit() {
		SaveGame();
	}

	private void StopHandTip() {
		if (handTip) {
			handTip = false;
			ScreenFadeWithSelections.FadeOut();
		}
	}

	private EPButton Button(string path, UnityAction call) {
		EPButton button = canvas.transform.Find(path).GetComponent<EPButton>();
		button.onTap.AddListener(call);
		return button;
	}

	private static string SavePath() {
		return Path.Combine(Application.persistentDataPath, G.savepath);
	}

	/// <summary>
	/// Always prints, whatever else is muted.
	/// </summary>
	public static void ForcePrint(string s) {
		Debug.Log(s);
	}

	/// <summary>
	/// Writes SaveData to the save file; save:false writes it without counting a save in nsaved.
	/// </summary>
	public void SaveGame(bool save = true) {
		if (save) SaveData.instance.nsaved++;
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath(), SaveData.instance.SaveJson());
	}

	/// <summary>
	/// A fresh save with a new stage; the free keys count from now.
	/// </summary>
	public void NewGame() {
		SaveData.instance = new SaveData();
		SaveData.instance.secondsSinceLastKeys = SaveData.instance.TotalSeconds();
		SaveData.instance.GenerateLevels();
		SaveGame();
		DoLevelSelect();
	}

	public void NextSet() {
		SaveData.instance.NextSet();
		SaveGame();
		DoLevelSelect();
	}

	/// <summary>
	/// The stage select: a button per level of the stage on the grid, the stage banner, the free
	/// keys earned since the last count, and the hand tip while no level is unlocked.
	/// </summary>
	public void DoLevelSelect() {
		ClearScreen();
		board.SetActive(false);

		for (int i = 0; i < G.numLevels; i++) {
			GameObject obj = Instantiate(Resources.Load("LevelButton")) as GameObject;
			obj.name = "Level " + (i + 1);
			obj.SetLocalPosition(new Vector3((i % G.numLevelsX - 1) * 300, 450 - (i / G.numLevelsX) * 300, 0));
			obj.GetComponent<LevelButton>().Set(SaveData.instance.levels[i], i);
		}
		Instantiate(Resources.Load("SetAnnounce"));

		int frees = SaveData.instance.NumFrees();
		if (frees > 0) {
			GiveKeys(frees);
			SaveData.instance.secondsSinceLastKeys = SaveData.instance.TotalSeconds();
			SaveGame();
		}

		if (!SaveData.instance.levels.GetRange(0, G.numLevels).Exists(l => l.unlocked) && SaveData.instance.nkeys >= G.keysNeededForHandTip) {
			ScreenFadeWithSelections fade = ScreenFadeWithSelections.FadeIn();
			foreach (LevelButton button in LevelButton.all) {
				fade.AppendSelection(button.gameObject);
			}
			handTip = true;
		}
	}

	private void ReturnToLevelSelect() {
		ScreenFade.FadeIn(delegate {
			DoLevelSelect();
			ScreenFade.FadeOut();
		});
	}

	/// <summary>
	/// Opens a level of the stage under the screen fade.
	/// </summary>
	public void Load(int puzzleIndex, int _stageIndex) {
		EPAudio.instance.Play(EPAudio.instance.startpuzzle);
		ScreenFade.FadeIn(delegate {
			Load(G.savedPuzzles[puzzleIndex]);
			stageIndex = _stageIndex;
			ScreenFade.FadeOut();
		});
	}

	/// <summary>
	/// Builds the board: a block per cell, shared where words cross, a bullet per letter, and the
	/// progress saved for these letters.
	/// </summary>
	public void Load(G.SavedPuzzle p) {
		ClearScreen();
		board.SetActive(true);
		currSaved = p;
		stageIndex = -1;

		Dictionary<Vector2, BlockLetter> cells = new Dictionary<Vector2, BlockLetter>();
		Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
		Vector2 max = new Vector2(float.MinValue, float.MinValue);
		foreach (G.SavedPiece sp in p.pieces) {
			Piece piece = new GameObject("Piece " + sp.word).AddComponent<Piece>();
			piece.transform.SetParent(pieces.transform, false);
			piece.x = sp.x;
			piece.y = sp.y;
			piece.vertical = sp.vertical;
			piece.Set(sp.word);
			for (int i = 0; i < sp.word.Length; i++) {
				Vector2 cell = sp.vertical ? new Vector2(sp.x, sp.y + i) : new Vector2(sp.x + i, sp.y);
				BlockLetter block;
				if (!cells.TryGetValue(cell, out block)) {
					block = (Instantiate(Resources.Load("BlockLetter")) as GameObject).GetComponent<BlockLetter>();
					block.transform.SetParent(grid.transform, false);
					block.x = (int)cell.x;
					block.y = (int)cell.y;
					block.desired = G.LetterTypeByString(sp.word.Substring(i, 1)).evalue;
					block.gameObject.SetLocalPosition(new Vector3(cell.x * 110, -cell.y * 110, 0));
					cells[cell] = block;
					min = new Vector2(Mathf.Min(min.x, cell.x), Mathf.Min(min.y, cell.y));
					max = new Vector2(Mathf.Max(max.x, cell.x), Mathf.Max(max.y, cell.y));
				}
				piece.blocks.Add(block);
			}
			pieceList.Add(piece);
		}
		float span = Mathf.Max(max.x - min.x, max.y - min.y) + 1;
		grid.CenterAllChildren();
		grid.transform.localScale = Vector3.one * Mathf.Min(1, 6f / span);

		for (int i = 0; i < p.letters.Length; i++) {
			Bullet bullet = (Instantiate(Resources.Load("Bullet")) as GameObject).GetComponent<Bullet>();
			bullet.name = "Bullet " + p.letters[i];
			bullet.transform.SetParent(wheel.transform, false);
			float ang = Mathf.PI / 2 + i * 2 * Mathf.PI / p.letters.Length;
			bullet.gameObject.SetLocalPosition(new Vector3(Mathf.Cos(ang), Mathf.Sin(ang), 0) * 170);
			bullet.topletter.SetType(G.LetterTypeByString(p.letters.Substring(i, 1)).evalue);
		}

		SaveData._LevelProgress progress = SaveData.instance.progresses.Find(pr => pr.bullets == p.letters);
		if (progress != null) {
			foreach (BlockLetter block in BlockLetter.all) {
				if (progress.blocks.Contains(SaveData.instance.BlockToIndex(block))) {
					block.solved = true;
					block.SetType(block.desired);
				}
			}
			foreach (string w in progress.words) {
				Piece piece = pieceList.Find(pc => pc.word == w);
				if (piece != null) {
					piece.Solve();
				}
				else if (!bonusWords.Contains(w)) {
					bonusWords.Add(w);
				}
			}
		}
		CheckPiecesSolved();
		CheckGrayBullets();
		CheckSpecials();
	}

	/// <summary>
	/// Takes away the stage select and the board, ready for either.
	/// </summary>
	private void ClearScreen() {
		foreach (LevelButton button in LevelButton.all) {
			Destroy(button.gameObject);
		}
		LevelButton.all.Clear();
		StopHandTip();
		foreach (BlockLetter block in BlockLetter.all) {
			// Off the grid at once, so that a board built in the same frame is centred alone.
			block.transform.SetParent(null);
			Destroy(block.gameObject);
		}
		BlockLetter.all.Clear();
		foreach (Bullet bullet in Bullet.all) {
			Destroy(bullet.gameObject);
		}
		Bullet.all.Clear();
		foreach (Piece piece in pieceList) {
			Destroy(piece.gameObject);
		}
		pieceList.Clear();
		bonusWords = new List<string>();
		bonusCoins = 0;
		bonusText.text = "0";
		magging = false;
		winning = false;
		ClearInput();
	}

	/// <summary>
	/// Builds a board from these letters through Dic.Generate; false when no layout came out.
	/// </summary>
	public bool Regen(string letters) {
		List<G.ELetter> list = new List<G.ELetter>();
		foreach (char c in letters) {
			list.Add(G.LetterTypeByString(c.ToString()).evalue);
		}
		List<Dic.GenPiece> gens = Dic.Generate(list, EPDebug.instance.requiredNumGennedWords);
		if (gens == null) {
			return false;
		}
		G.SavedPuzzle p = new G.SavedPuzzle();
		p.letters = letters;
		foreach (Dic.GenPiece gp in gens) {
			p.pieces.Add(new G.SavedPiece { word = gp.word, x = gp.x, y = gp.y, vertical = gp.vertical });
		}
		Load(p);
		return true;
	}

	/// <summary>
	/// n different letters: the required ones, then vowels and consonants drawn at random.
	/// </summary>
	public bool Regen(int n, string required) {
		string letters = required;
		while (letters.Length < n) {
			G.ELetter[] pool = Fensatia.Chance(0.4f) ? G.vowels : G.consonants;
			string l = G.letterTypes[(int)pool.RandomElement()].str;
			if (!letters.Contains(l)) {
				letters += l;
			}
		}
		return Regen(letters);
	}

	public bool Regen() {
		return Regen(Fensatia.RandomInt(3, 5), "");
	}

	/// <summary>
	/// Prints the current puzzle as a line of the "puzzles" resource.
	/// </summary>
	public void Dump() {
		ForcePrint(JsonUtility.ToJson(currSaved));
	}

	public void Solve() {
		foreach (BlockLetter block in BlockLetter.all.ToArray()) {
			if (!block.solved) {
				block.Reveal();
			}
		}
		SaveGame();
	}

	public bool CanTap() {
		return focusObjectForTouch == null && ScreenFade.CanTapScreen();
	}

	public bool CheckCanEnterInput(Bullet bullet) {
		return !winning && !magging && CanTap();
	}

	public void CreateLetterInput(G.ELetter type, Bullet bullet = null) {
		input += G.letterTypes[(int)type].str;
		inputText.text = input;
		CheckInput();
		CheckGrayBullets();
	}

	private void ClearInput() {
		input = "";
		inputText.text = "";
	}

	/// <summary>
	/// A board word solves its piece; the start of an unsolved word waits for more; a word found
	/// before clears; a new dictionary word is a bonus word; anything else is wrong.
	/// </summary>
	private void CheckInput() {
		Piece piece = pieceList.Find(p => !p.solved && p.word == input);
		if (piece != null) {
			foreach (BlockLetter block in piece.blocks) {
				if (!block.solved) {
					block.Reveal();
				}
			}
			EPAudio.instance.Play(EPAudio.instance.bonusChime);
			SaveGame();
			ClearInput();
		}
		else if (pieceList.Exists(p => !p.solved && p.word.StartsWith(input))) {
		}
		else if (pieceList.Exists(p => p.word == input) || bonusWords.Contains(input)) {
			ClearInput();
		}
		else if (DicBig.all.Contains(input) || EPDebug.instance.allWordsAreBonus) {
			bonusWords.Add(input);
			SaveData.instance.SaveWord(currSaved.letters, input);
			for (int i = 0; i < input.Length * G.bonusCoinsPerLetter; i++) {
				CreateRewardCoin(inputText.rectTransform, false);
			}
			EPAudio.instance.Play(EPAudio.instance.bonusChime2);
			SaveGame();
			ClearInput();
		}
		else {
			EPAudio.instance.Play(EPAudio.instance.fail);
			Fensatia.SingleComponent<EPShake>(inputText.gameObject).QuickHorizontal();
			ClearInput();
		}
	}

	/// <summary>
	/// Marks every piece whose blocks are all solved and keeps its word.
	/// </summary>
	public void CheckPiecesSolved() {
		foreach (Piece piece in pieceList) {
			if (!piece.solved && piece.blocks.TrueForAll(b => b.solved)) {
				piece.Solve();
				SaveData.instance.SaveWord(currSaved.letters, piece.word);
			}
		}
	}

	/// <summary>
	/// Dark where the letter is in no unsolved block, yellow where it continues no unsolved word
	/// after the input, green otherwise.
	/// </summary>
	public void CheckGrayBullets() {
		foreach (Bullet bullet in Bullet.all) {
			G.ELetter l = bullet.topletter.type;
			string next = input + G.letterTypes[(int)l].str;
			if (!BlockLetter.all.Exists(b => !b.solved && b.desired == l)) {
				bullet.Gray(true, true);
			}
			else if (!pieceList.Exists(p => !p.solved && p.word.StartsWith(next))) {
				bullet.Gray(true);
			}
			else {
				bullet.Gray(false);
			}
		}
	}

	/// <summary>
	/// The hint buttons take taps only while affordable and a block is left to reveal.
	/// </summary>
	public void CheckSpecials() {
		bool open = BlockLetter.all.Exists(b => !b.solved);
		magButton.Toggle(open && SaveData.instance.ncoins >= G.magCost);
		wandButton.Toggle(open && SaveData.instance.ncoins >= G.wandCost);
		magButton.SetDigits(SaveData.instance.nmags);
		wandButton.SetDigits(SaveData.instance.nwands);
	}

	/// <summary>
	/// All blocks solved: the level is won, saved, and the stage select comes back.
	/// </summary>
	public void CheckGameWin() {
		if (winning || EPDebug.instance.preventGameWin || !BlockLetter.all.TrueForAll(b => b.solved)) {
			return;
		}
		winning = true;
		if (stageIndex >= 0) {
			SaveData.instance.levels[stageIndex].won = true;
		}
		EPAudio.instance.Play(EPAudio.instance.wins);
		SaveGame();
		Invoke("ReturnToLevelSelect", 1.5f);
	}

	private void OnMag() {
		if (SaveData.instance.ncoins >= G.magCost) {
			magging = true;
			EPAudio.instance.Play(EPAudio.instance.hint1);
		}
	}

	public void DidMag() {
		if (SaveData.instance.nmags > 0) {
			SaveData.instance.nmags--;
		}
	}

	public void StopMagging() {
		magging = false;
		CheckSpecials();
		SaveGame();
	}

	/// <summary>
	/// Pays for the wand and reveals up to three random unsolved blocks one after another.
	/// </summary>
	private void OnWand() {
		if (SaveData.instance.ncoins < G.wandCost) {
			return;
		}
		SpendCoins(G.wandCost, false);
		if (SaveData.instance.nwands > 0) {
			SaveData.instance.nwands--;
		}
		List<BlockLetter> open = BlockLetter.all.FindAll(b => !b.solved);
		for (int i = 0; i < 3 && open.Count > 0; i++) {
			BlockLetter block = open.PickRandom(true);
			block.WandReveal(0.25f * i);
			SaveData.instance.BlockAsSolved(currSaved.letters, block);
		}
		EPAudio.instance.Play(EPAudio.instance.wand);
		SaveGame();
	}

	/// <summary>
	/// save writes the save file; anim bounces the counter.
	/// </summary>
	public void GiveCoins(int n, bool save = false, bool anim = false) {
		SaveData.instance.ncoins = Mathf.Min(SaveData.instance.ncoins + n, maxcoins);
		Counted(coinsIcon, save, anim);
	}

	public void GiveKeys(int n, bool save = false, bool anim = false) {
		SaveData.instance.nkeys += n;
		Counted(topKeysKey, save, anim);
	}

	private void Counted(GameObject icon, bool save, bool anim) {
		if (anim) {
			EPAnim.Apply(icon, EPAnim.JellyTap);
			EPAudio.instance.Play(EPAudio.instance.goldcoin);
		}
		if (save) {
			SaveGame();
		}
		if (board.activeSelf) {
			CheckSpecials();
		}
	}

	public void SpendCoins(int n, bool save = true) {
		SaveData.instance.ncoins -= n;
		Counted(coinsIcon, save, false);
	}

	public void SpendKeys(int n, bool save = true) {
		SaveData.instance.nkeys -= n;
		Counted(topKeysKey, save, false);
	}

	public bool CanAffordKeys(int n) {
		return SaveData.instance.nkeys >= n;
	}

	public void AlertNoKeys() {
		EPAudio.instance.Play(EPAudio.instance.badnotice, bus: EPAudio.Bus.SFX);
		OpenPopup("KeysPopup");
	}

	/// <summary>
	/// A coin flies from there to the coins counter (toCoins) or to the bonus words button.
	/// </summary>
	public void CreateRewardCoin(RectTransform from, bool toCoins) {
		GameObject coin = Instantiate(Resources.Load("CoinReward")) as GameObject;
		coin.transform.SetParent(canvasFront.transform, false);
		coin.transform.position = from.position;
		CoinReward reward = coin.GetComponent<CoinReward>();
		GameObject target = toCoins ? coinsIcon : bonusButton;
		EPInterp interp = coin.AddComponent<EPInterp>();
		interp.Set(Fensatia.AnchoredPosition(coin.GetComponent<RectTransform>(), target.GetComponent<RectTransform>()), Fensatia.RandomRange(0.6f, 1f), Easing.Cubic.In);
		interp.Explode(400);
		if (toCoins) {
			interp.onfinish = reward.OnFinish;
		}
		else {
			reward.givecoin = true;
			interp.onfinish = reward.OnFinishAtBonusWordsButton;
		}
	}

	public void AddBonusCoin() {
		bonusCoins++;
		bonusText.text = "" + bonusCoins;
	}

	/// <summary>
	/// Opens a popup in front; only it takes taps until its Close button closes it.
	/// </summary>
	private GameObject OpenPopup(string prefab) {
		GameObject popup = Instantiate(Resources.Load(prefab)) as GameObject;
		popup.transform.SetParent(canvasFront.transform, false);
		focusObjectForTouch = popup;
		EPAudio.instance.Play(EPAudio.instance.popup1);
		popup.transform.Find("Close").GetComponent<EPButton>().onTap.AddListener(delegate { ClosePopup(popup); });
		return popup;
	}

	private void ClosePopup(GameObject popup) {
		popup.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
		Destroy(popup);
		focusObjectForTouch = null;
		popupCoins = null;
		popupKeys = null;
	}
}
