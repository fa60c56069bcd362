using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class G {
	/// <summary>
	/// None is the empty letter, what a block shows before it is found.
	/// </summary>
	public enum ELetter {
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public class LetterType {
		public string str;
		public ELetter evalue;
		/// <summary>
		/// Index of the letter's sprite in G.sprites; -1 for the empty letter.
		/// </summary>
		public int fontID;
	}

	[Serializable]
	public class SavedPiece {
		public string word;
		public int x;
		public int y;
		public bool vertical;
	}

	/// <summary>
	/// A puzzle's letters and its crossword layout, one line of the "puzzles" resource.
	/// </summary>
	[Serializable]
	public class SavedPuzzle {
		public string letters;
		[NonSerialized] public int index;
		public List<SavedPiece> pieces = new List<SavedPiece>();
	}

	/// <summary>
	/// name says what it grants, e.g. "49 keys"; android is the store's product id.
	/// </summary>
	public class Purchase {
		public string name;
		public string id;
		public string android;

		public Purchase(string _name) {
			name = _name;
			android = _name.Replace(' ', '_');
		}
	}

	static G() {
		letterTypes = new LetterType[27];
		letterTypes[0] = new LetterType { str = "", fontID = -1 };
		for (int i = 1; i < letterTypes.Length; i++) {
			letterTypes[i] = new LetterType { str = ((char)('A' + i - 1)).ToString(), evalue = (ELetter)i, fontID = i - 1 };
		}
		vowels = new ELetter[] { ELetter.A, ELetter.E, ELetter.I, ELetter.O, ELetter.U };
		List<ELetter> cons = new List<ELetter>();
		for (ELetter l = ELetter.A; l <= ELetter.Z; l++) {
			if (Array.IndexOf(vowels, l) < 0) cons.Add(l);
		}
		consonants = cons.ToArray();
	}

	/// <summary>
	/// Reads the "puzzles" resource, a puzzle a line, into savedPuzzles and by length into saved3,
	/// saved4 and saved5.
	/// </summary>
	public static void LoadSavedPuzzles() {
		List<SavedPuzzle> all = new List<SavedPuzzle>();
		foreach (string line in ((TextAsset)Resources.Load("puzzles")).text.Split('\n')) {
			if (line.Trim().Length > 0) all.Add(JsonUtility.FromJson<SavedPuzzle>(line));
		}
		savedPuzzles = all.ToArray();
		saved3 = all.FindAll(p => p.letters.Length == 3).ToArray();
		saved4 = all.FindAll(p => p.letters.Length == 4).ToArray();
		saved5 = all.FindAll(p => p.letters.Length == 5).ToArray();
	}
}
