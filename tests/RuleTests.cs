/*
 * Checks game rules without a board: the crossword generator, both dictionary readers, stage
 * generation, free-key timing, save round trips and the Fensatia helpers. Random.InitState seeds
 * make the random parts repeatable. The static helpers turn generated pieces and levels into grid
 * cells, adjacency checks and letter-count tallies.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Maps each letter to its grid cell. A horizontal HAT at (2, 1) gives H at (2, 1), A at (3, 1)
    /// and T at (4, 1); vertical pieces step y instead.
    /// </summary>
    static Dictionary<(int, int), char> Cells(Dic.GenPiece p) =>
        p.word.Select((c, i) => (p.vertical ? (p.x, p.y + i) : (p.x + i, p.y), c)).ToDictionary(e => e.Item1, e => e.c);

    /// <summary>
    /// True when any cell of a has a cell of b directly left, right, above or below it.
    /// </summary>
    static bool Adjacent(Dictionary<(int, int), char> a, Dictionary<(int, int), char> b) =>
        a.Keys.Any(c => new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }.Any(d => b.ContainsKey((c.Item1 + d.Item1, c.Item2 + d.Item2))));

    /// <summary>
    /// Collects the puzzle indices of the puzzle-type levels among the first 12.
    /// </summary>
    static int[] Stage(SaveData data) => data.levels.Take(12).Where(l => l.etype == SaveData.ELevel.Puzzle).Select(l => l.puzzleIndex).ToArray();

    static int Count(int[] puzzles, int length) => puzzles.Count(i => G.savedPuzzles[i].letters.Length == length);

    [Fact]
    public void GeneratePlacesAllWordsCrossingNotTouching()
    {
        // Letters become ELetter values by alphabet position with A as 1, so H is 8.
        var letters = "HTOEA".Select(c => (G.ELetter)(c - 'A' + 1)).ToList();
        // The expected list holds every dictionary word of three or more letters made only from
        // these letters, with repeats allowed.
        var words = Dic.all.Where(w => w.Length >= 3 && w.All("HTOEA".Contains)).OrderBy(w => w).ToList();
        for (int seed = 0; seed < 10; seed++)
        {
            Random.InitState(seed);
            var pieces = Dic.Generate(letters, 3);
            Assert.Equal(words, pieces.Select(p => p.word).OrderBy(w => w));
            // For every seed, the first piece lies horizontal at the origin.
            Assert.True(pieces[0].x == 0 && pieces[0].y == 0 && !pieces[0].vertical);
            var cells = pieces.Select(Cells).ToList();
            for (int i = 1; i < pieces.Count; i++)
            {
                bool crosses = false;
                for (int j = 0; j < i; j++)
                {
                    var shared = cells[i].Keys.Intersect(cells[j].Keys).ToList();
                    // A shared cell must hold the same letter in both words, and only a horizontal
                    // word and a vertical word may share a cell.
                    Assert.All(shared, c => Assert.Equal(cells[j][c], cells[i][c]));
                    // Words that share no cell must not touch side by side either, yet each later
                    // word must cross some earlier one.
                    if (shared.Count > 0) Assert.NotEqual(pieces[i].vertical, pieces[j].vertical);
                    else Assert.False(Adjacent(cells[i], cells[j]));
                    crosses |= shared.Count > 0;
                }
                Assert.True(crosses);
            }
        }
        // With a third argument one less than the word count, Generate returns null, yet
        // gen_numPossibleWords holds the full count.
        Assert.Null(Dic.Generate(letters, 1, words.Count - 1));
        Assert.Equal(words.Count, Dic.gen_numPossibleWords);
    }

    [Fact]
    public void DicBigReadersAgree()
    {
        var fromResource = new HashSet<string>(DicBig.all);
        // The finally block sets the flag back to false even if Init throws.
        G.flag_loadDicWithStreamReader = true;
        try
        {
            DicBig.Init();
        }
        finally
        {
            G.flag_loadDicWithStreamReader = false;
        }
        Assert.True(fromResource.SetEquals(DicBig.all));
        Assert.Contains("ABASE", DicBig.all);
        Assert.DoesNotContain("HRS", DicBig.all);
        // The same list saved with Windows line endings, read through Resources.
        var file = Path.Combine(Application.dataPath, "Resources", "words.txt");
        var text = File.ReadAllText(file);
        // Reflection clears the private static cache of Resources, so the next Init reads the
        // rewritten file. The cache is cleared again once the original text is restored.
        var cache = (IDictionary)typeof(Resources).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        try
        {
            File.WriteAllText(file, text.Replace("\n", "\r\n"));
            cache.Clear();
            DicBig.Init();
        }
        finally
        {
            File.WriteAllText(file, text);
            cache.Clear();
        }
        Assert.True(fromResource.SetEquals(DicBig.all));
    }

    [Fact]
    public void GenerateLevelsFillsAStageByItsNumber()
    {
        Random.InitState(1);
        var threes = new HashSet<int>();
        // Each tuple gives the set number and the expected counts of 3-, 4- and 5-letter puzzles,
        // where -1 skips that count. Set 3, for example, needs one, two and one.
        foreach (var (set, n3, n4, n5) in new[] { (0, 1, 1, 1), (3, 1, 2, 1), (5, 1, 3, 3) }.Concat(Enumerable.Repeat((6, -1, -1, 3), 20)))
        {
            var data = new SaveData { setnumber = set };
            data.GenerateLevels();
            var puzzles = Stage(data);
            // Each stage has one portal among its first 12 levels, no Nothing or Coins levels, and
            // prevLevels holds exactly its puzzles.
            Assert.Single(data.levels.Take(12), l => l.etype == SaveData.ELevel.Portal);
            Assert.DoesNotContain(data.levels.Take(12), l => l.etype == SaveData.ELevel.Nothing || l.etype == SaveData.ELevel.Coins);
            Assert.Equal(puzzles.OrderBy(i => i), data.prevLevels.OrderBy(i => i));
            if (n3 < 0) threes.Add(Count(puzzles, 3));
            else Assert.Equal(n3, Count(puzzles, 3));
            if (n4 >= 0) Assert.Equal(n4, Count(puzzles, 4));
            Assert.Equal(n5, Count(puzzles, 5));
        }
        // From stage 6 the 3-letter puzzle is sometimes dropped.
        Assert.Equal(new[] { 0, 1 }, threes.OrderBy(n => n));
    }

    [Fact]
    public void NextSetStartsAFreshStage()
    {
        var data = new SaveData();
        data.GenerateLevels();
        var stages = Stage(data).ToList();
        // A won level and a saved word are set up first, so the test can see that NextSet clears
        // both.
        data.levels[0].won = data.levels[0].unlocked = true;
        data.SaveWord("OKSA", "ASK");
        data.NextSet();
        Assert.Equal(1, data.setnumber);
        Assert.Empty(data.progresses);
        // The new set has 32 levels indexed 0 to 31, none of them won or unlocked.
        Assert.Equal(Enumerable.Range(0, 32), data.levels.Select(l => l.index));
        Assert.DoesNotContain(data.levels, l => l.won || l.unlocked);
        // The first stages leave few enough recent puzzles for all to be avoided.
        for (int i = 0; i < 3; i++, data.NextSet()) stages.AddRange(Stage(data));
        // Sets 0 to 3 together use 13 different puzzles, so no puzzle repeats across those four
        // stages.
        Assert.Equal(13, stages.Distinct().Count());
        for (int i = 0; i < 17; i++) data.NextSet();
        // After 21 sets, prevLevels holds 100 indices.
        Assert.Equal(100, data.prevLevels.Count);
    }

    [Fact]
    public void FreesCountUpToTheCap()
    {
        var data = SaveData.instance;
        int now = data.TotalSeconds();
        data.secondsSinceLastKeys = now - 700;
        // 700 seconds since the last keys give two frees, with the next about 200 seconds away.
        // These values fit a 300-second step, since 700 = 2 × 300 + 100.
        Assert.Equal(2, data.NumFrees());
        Assert.InRange(data.NextFree(), 199, 200);
        // Far past the cap, the count stops at MaxFrees and NextFree reports 0.
        data.secondsSinceLastKeys = now - 100 * SaveData.SecsForFree;
        Assert.Equal(SaveData.MaxFrees, data.NumFrees());
        Assert.Equal(0, data.NextFree());
        // A clock set back starts the count again from now.
        data.secondsSinceLastKeys = now + 50;
        Assert.Equal(0, data.NumFrees());
        Assert.InRange(data.secondsSinceLastKeys, now, now + 1);
    }

    [Fact]
    public void ProgressAndJsonRoundTrip()
    {
        var data = new SaveData { ncoins = 12, setnumber = 3 };
        data.GenerateLevels();
        data.levels[5].won = true;
        var block = ((GameObject)Object.Instantiate(Resources.Load("BlockLetter"))).GetComponent<BlockLetter>();
        block.x = 4;
        block.y = 3;
        data.BlockAsSolved("OKSA", block);
        // A repeated block is stored once, but a repeated word is stored twice. Blocks encode as y
        // × 1000000 + x, so (4, 3) becomes 3000004.
        data.BlockAsSolved("OKSA", block);
        data.SaveWord("OKSA", "ASK");
        data.SaveWord("OKSA", "ASK");
        data.SaveWord("KXES", "SEX");
        Assert.Equal(2, data.progresses.Count);
        Assert.Equal(new[] { 3000004 }, data.progresses[0].blocks);
        Assert.Equal(new[] { "ASK", "ASK" }, data.progresses[0].words);
        var json = data.SaveJson();
        var copy = new SaveData();
        copy.LoadJson(json);
        // Saving the loaded copy must give identical JSON text.
        Assert.Equal(json, copy.SaveJson());
    }

    [Fact]
    public void FensatiaPicksAndTexts()
    {
        var seen = new HashSet<int>();
        // 200 draws of RandomInt(0, 3) must include 3, so the upper bound is inclusive.
        for (int i = 0; i < 200; i++) seen.Add(Fensatia.RandomInt(0, 3));
        Assert.Equal(new[] { 0, 1, 2, 3 }, seen.OrderBy(i => i));
        var list = Fensatia.Enumerate(0, 12);
        // ShuffledCopy leaves list in order, while PickRandom removes the value it returns.
        Assert.Equal(list, list.ShuffledCopy().OrderBy(i => i));
        Assert.Equal(Enumerable.Range(0, 12), list);
        int pick = list.PickRandom();
        Assert.DoesNotContain(pick, list);
        Assert.Equal("5 minutes 0 second", Fensatia.SecondsToSentence(300));
        Assert.Equal("45 secs", Fensatia.SecondsToSentence(45));
        Assert.Equal(2, "\u20ACA\u20AC".NumUniqueChars());
        // Three points spread over 0 to 10 include both ends, and a single point lands in the
        // middle.
        Assert.Equal(new[] { 0f, 5, 10 }, Fensatia.Distribute(0, 10, 3));
        Assert.Equal(new[] { 5f }, Fensatia.Distribute(0, 10, 1));
        Assert.Equal(5, Fensatia.DistributeSingle(0, 10, 0, 1));
        Assert.Equal(5, Fensatia.PointBasedLerp(0, 10, 0, 1, null));
    }
}
