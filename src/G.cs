/*
 * Keeps game-wide constants, store purchase entries, font sprites and puzzle lists as shared
 * static state. Init needs letterTypes and savedPuzzles set before it runs. It numbers the letter
 * types, loads three sprite sheets, copies each purchase's android value into its id, and sorts
 * puzzle indexes by letter count. Helpers look up a letter type by string and check an animator
 * for a named parameter.
 */
using UnityEngine;
using System.Collections.Generic;

public static partial class G{
    public static bool flag_touchInterface;
    public static bool flag_loadDictionaries;
    public static bool flag_loadDicWithStreamReader;

	public const int letterRevealCost = 100;
	public const int wandCost = 80;
	public const int magCost = 60;

	public const int keysNeededForHandTip = 3;
	public const int letterElimCost = 100;

	public const string keyMusicVolume = "musicVolume3";
	public const string keySoundVolume = "soundVolume3";

	public const float epsilon = 0.0001f;
	public const float peffDepth = -80f;

    public const int bonusCoinsPerLetter = 2;

    public const int numLevelsX = 3;
    public const int numLevelsY = 4;
    /// <summary>
    /// Grid of 3 by 4 levels, so 12 in all.
    /// </summary>
    public const int numLevels = numLevelsX * numLevelsY;

    public const float slowCheckDelay = .2f;

    public const string savepath = "epsave3.dat";
    public static Vector2[] boxCoords;
    public static Vector2[] diamondCoords;

    public static readonly LetterType[] letterTypes;
	public static readonly ELetter[] consonants;
	public static readonly ELetter[] vowels;

	public static SavedPuzzle[] saved3;
    public static SavedPuzzle[] saved4;
    public static SavedPuzzle[] saved5;

	public static List<int> puzzle3s;
    public static List<int> puzzle4s;
    public static List<int> puzzle5s;
    public static int[] scrambledPuzzleIndexes;

	public static SavedPuzzle[] savedPuzzles;

	public static Object GetPrefab(string name){
		return Resources.Load(name);
	}

	/// <summary>
	/// Linear scan that returns the first entry whose str equals the argument, or null when none
	/// does.
	/// </summary>
	public static LetterType LetterTypeByString(string letter){
		foreach (var lt in G.letterTypes) {
			if (lt.str == letter)
				return lt;
		}
		return null;
	}

    /// <summary>
    /// Matches a parameter of any type by name, not only triggers, and returns false without
    /// scanning when the animator or its object is inactive.
    /// </summary>
    public static bool HasTrigger(this Animator anim, string paramName)
    {
        if (anim.isActiveAndEnabled && anim.gameObject.activeSelf)
        {
            foreach (var param in anim.parameters)
            {
                if (param.name == paramName)
                    return true;
            }
        }

        return false;
    }

    public static Sprite[] sprites;
    public static Sprite[] spritesOutlined;
    public static Sprite[] spritesShadowed;

    static public Purchase pur_keys1 = new Purchase("49 keys");
    static public Purchase pur_keys2 = new Purchase("120 keys");
    static public Purchase pur_keys3 = new Purchase("250 keys");
    static public Purchase pur_keys4 = new Purchase("520 keys");
    /// <summary>
    /// Static initializers run in textual order, so each pur_ field is already built when these
    /// arrays are filled.
    /// </summary>
    static public Purchase[] purKeys = new Purchase[] { pur_keys1, pur_keys2, pur_keys3, pur_keys4 };

    static public Purchase pur_coins1 = new Purchase("400 coins");
    static public Purchase pur_coins2 = new Purchase("2000 coins");
    static public Purchase pur_coins3 = new Purchase("5000 coins");
    static public Purchase pur_coins4 = new Purchase("15000 coins");
    static public Purchase[] purCoins = new Purchase[] { pur_coins1, pur_coins2, pur_coins3, pur_coins4 };

    /// <summary>
    /// All four key entries, then all four coin entries; Init walks this array.
    /// </summary>
    static public Purchase[] purchases = new Purchase[] {
      pur_keys1, pur_keys2, pur_keys3, pur_keys4, pur_coins1, pur_coins2, pur_coins3, pur_coins4
    };

    static public void Init() {
        int i = 0;
        // Each entry's evalue becomes its array position, so the first gets (ELetter)0 and the
        // second (ELetter)1.
        foreach (var lt in letterTypes)
        {
            lt.evalue = (ELetter)i;
            i += 1;
        }
        sprites = Resources.LoadAll<Sprite>("Font C/font4-export");
        spritesOutlined = Resources.LoadAll<Sprite>("Font C/font4outline-export");
        spritesShadowed = Resources.LoadAll<Sprite>("Font C/font4shadow-export");

        // The lists are made fresh, so a second Init replaces them rather than appending.
        puzzle3s = new List<int>();
        puzzle4s = new List<int>();
        puzzle5s = new List<int>();

        // Reused as the running position in savedPuzzles.
        i = 0;

        foreach (var p in purchases)
            p.id = p.android;

        // Letter counts 3, 5, 4 give puzzle3s [0], puzzle5s [1], puzzle4s [2]; other lengths join
        // no list but still get an index.
        foreach (var p in savedPuzzles) {
            if (p.letters.Length == 3)
            {
                puzzle3s.Add(i);
            }
            else if (p.letters.Length == 4)
            {
                puzzle4s.Add(i);
            }
            else if (p.letters.Length == 5)
            {
                puzzle5s.Add(i);
            }
            p.index = i;
            i++;
        }
    }
}
