/*
 * Debug panel driven by Inspector checkboxes. Update polls the bool fields every frame, and each
 * set flag fires one action on the Puzzle singleton, the Dic or DicBig word lists, or Ads. The
 * flag is then cleared, so ticking a box runs its action once. gen, gen3, gen4, cheats and gen5
 * form one else-if chain. The other flags are checked independently, in the order they appear in
 * Update. Awake publishes the component through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class EPDebug : Entity {
    /// <summary>
    /// Set in Awake, so if several EPDebug objects exist, the one that awoke last is the one
    /// referenced.
    /// </summary>
    public static EPDebug instance;

    [Header("Generation")]
    public bool gen;

    public bool gen3;
    public bool gen4;
    public bool gen5;
    public bool cheats;
    [Header("Other")]
    [Range(3, 20)] public int requiredNumGennedWords = 4;
    public string requiredGenLetters = "";
    [Header("Ads")]
    public bool showReward;
    public bool showInter;

    public bool regenWithSameLetters;

    public bool dump;
    public bool solve;
    public bool solveNow;
    public bool tryWord;
    [Header("Try")]
    public string wordTry = "loop";

    [Header("Enables")]
    public bool allowPortal;
    public bool preventGameWin;
    public bool allWordsAreBonus;

    [Header("Common")]
    public bool newgame;

    public bool temp;
    public bool temp2;
    public bool nextStageSet;

    public bool loadRandom;
    public bool loadSpecific;
    public bool brute;
    public bool specific;
    public bool dumpAnims;
    public bool reloadWords;
    public bool levelSelect;
    public bool fillBonusWords;
    public bool dumpthreeones;

    public override void Awake() {
        instance = this;
    }

    public override void Start() {
        base.Start();
    }

    /// <summary>
    /// Upper-cases the letters and then strips repeated characters. For example, "loop" becomes
    /// "LOOP" and then three distinct letters, and gen uses that count as the puzzle size.
    /// </summary>
    private void AdjustReqLetters() {
        requiredGenLetters = requiredGenLetters.ToUpper();
        requiredGenLetters = Fensatia.RemoveDuplicateChars(requiredGenLetters);
    }

    /// <summary>
    /// Every block below clears its own flag after acting, so the action runs only on the frame the
    /// box was ticked.
    /// </summary>
    public override void Update() {
        base.Update();
        if (temp) {
            Puzzle.instance.GiveKeys(90, true, true);
            temp = false;
        }

        if (temp2) {
            Puzzle.instance.GiveCoins(90, true, true);
            temp2 = false;
        }

        if (nextStageSet) {
            Puzzle.instance.NextSet();
            nextStageSet = false;
        }

        // Asks for a puzzle sized by the number of distinct required letters. "STAR" gives size 4,
        // and more than five distinct letters are refused with a message.
        if (gen) {
            AdjustReqLetters();
            if (requiredGenLetters.Length <= 5) {
                print("genning...");
                // Up to 20 attempts, stopping at the first Regen that reports success. If every
                // attempt fails the loop ends silently, and Solve still runs when solve is set.
                for (int i = 0; i < 20; i++) {
                    if (Puzzle.instance.Regen(requiredGenLetters.Length, requiredGenLetters)) {
                        break;
                    }
                }
                if (solve) Puzzle.instance.Solve();
            }
            else {
                print("too many letters");
            }
            gen = false;
        }
        else if (gen3) {
            AdjustReqLetters();
            // Fixed size of 3 with the required letters, up to 10 attempts; the outcome is printed
            // only on success.
            for (int i = 0; i < 10; i++) {
                if (Puzzle.instance.Regen(3, requiredGenLetters)) {
                    print("success");
                    break;
                }
            }
            if (solve) Puzzle.instance.Solve();
            gen3 = false;
        }
        else if (gen4) {
            AdjustReqLetters();
            for (int i = 0; i < 10; i++) {
                if (Puzzle.instance.Regen(4, requiredGenLetters)) {
                    break;
                }
            }
            if (solve) Puzzle.instance.Solve();
            gen4 = false;
        }
        else if (cheats) {
            Puzzle.instance.GiveKeys(999, false, false);
            Puzzle.instance.GiveCoins(999, false, false);
            cheats = false;
        }
        else if (gen5) {
            AdjustReqLetters();
            for (int i = 0; i < 10; i++) {
                if (Puzzle.instance.Regen(5, requiredGenLetters)) {
                    break;
                }
            }
            if (solve) Puzzle.instance.Solve();
            gen5 = false;
        }

        if (tryWord) {
            // Dic is checked before DicBig, so a word present in both lists is reported as common.
            // The word is upper-cased before each lookup.
            if (Dic.all.Contains(wordTry.ToUpper())) {
                Puzzle.ForcePrint($"{wordTry} - common");
            }
            else if (DicBig.all.Contains(wordTry.ToUpper())) {
                Puzzle.ForcePrint($"{wordTry} - bonus");
            }
            else {
                Puzzle.ForcePrint($"{wordTry} - no");
            }
            tryWord = false;
        }

        if (solveNow) {
            Puzzle.instance.Solve();
            solveNow = false;
        }

        if (showReward) {
            Ads.instance.ShowRewarded();
            showReward = false;
        }

        if (showInter) {
            Ads.instance.ShowInterstitial();
            showInter = false;
        }

        // Collects the top letter of each Bullet in Bullet.all order and regenerates the puzzle
        // from exactly those letters.
        if (regenWithSameLetters) {
            string letters = "";
            foreach (var b in Bullet.all) {
                letters += G.letterTypes[(int)b.topletter.type].str;
            }
            Puzzle.instance.Regen(letters);
            if (solve) Puzzle.instance.Solve();
            regenWithSameLetters = false;
        }

        if (dump) {
            Puzzle.instance.Dump();
            dump = false;
        }

        // Calls Regen up to 10000 times. Each successful letter set is sorted by letter enum
        // before being turned into a string, so the same letters in a different order count once.
        // Each new set is printed with a running total.
        if (brute) {
            List<string> strs = new List<string>();
            for (int i = 0; i < 10000; i++) {
                if (Puzzle.instance.Regen()) {
                    List<G.ELetter> letters = new List<G.ELetter>();
                    foreach (var b in Bullet.all) {
                        letters.Add(b.topletter.type);
                    }
                    letters.Sort();
                    string str = "";
                    foreach (var l in letters) {
                        str += G.letterTypes[(int)l].str;
                    }

                    if (!strs.Contains(str)) {
                        strs.Add(str);
                        print($"{strs.Count} ({str})");
                    }
                }
            }
            brute = false;
        }

        if (specific) {
            Puzzle.instance.Regen("PREA");
            specific = false;
        }

        if (dumpAnims) {
            // Instantiates the Resources asset named AnimsDump.
            Instantiate(Resources.Load("AnimsDump"));
            dumpAnims = false;
        }

        if (reloadWords) {
            DicBig.Init();
            print("count " + DicBig.all.Count);
            reloadWords = false;
        }

        if (loadRandom) {
            Puzzle.instance.Load(G.saved4.RandomElement());
            loadRandom = false;
        }

        if (loadSpecific) {
            // Index 1 requires G.savedPuzzles to hold at least two entries.
            Puzzle.instance.Load(G.savedPuzzles[1]);
            loadSpecific = false;
        }

        if (levelSelect) {
            Puzzle.instance.DoLevelSelect();
            levelSelect = false;
        }

        if (fillBonusWords) {
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething3");
            Puzzle.instance.bonusWords.Add("Asomething4");
            Puzzle.instance.bonusWords.Add("Asomething5");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            Puzzle.instance.bonusWords.Add("Asomething");
            fillBonusWords = false;
        }

        // Finds Dic words made of exactly three distinct letters, for example STATS. Each letter
        // is mapped to a letter type, skipping any with no type or an empty str. The letter set is
        // kept when Dic.Generate returns non-null, and the kept sets are printed joined by "|".
        if (dumpthreeones) {

            string dump = "";
            foreach (var str in Dic.all) {
                var unique = Fensatia.UniqueChars(str).ToUpper();
                if (unique.Length == 3) {
                    List<G.ELetter> letters = new List<G.ELetter>();
                    foreach (var c in unique.ToCharArray()) {
                        var t = G.LetterTypeByString(c.ToString());
                        if (t != null && !string.IsNullOrEmpty(t.str)) {
                            letters.Add(t.evalue);
                        }
                    }

                    // The count check skips words whose letters all failed to map.
                    if (letters.Count > 0 && Dic.Generate(letters) != null) {
                        dump += unique + "|";
                    }
                }
            }

            Puzzle.ForcePrint(dump);
            dumpthreeones = false;
        }

        if (newgame) {
            Puzzle.instance.NewGame();
            newgame = false;
        }
    }
}
