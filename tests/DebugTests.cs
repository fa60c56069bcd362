/*
 * Drives the game's debug switches by writing fields of EPDebug through Host and running a frame
 * after each write. It then checks what each action left behind: the generated board's letters,
 * the saved puzzle in use, the save file, log lines and scene objects. Each test starts from the
 * fresh game that GameTest launches, so the numbers it asserts are changes from a new save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugTests : GameTest
{
    /// <summary>
    /// Host.Set must report success, or the field name is wrong and the test fails here. The
    /// default "true" flips boolean switches, and the frame that follows lets the game act on the
    /// change before anything is asserted.
    /// </summary>
    static void Set(string field, string value = "true")
    {
        Assert.True(Host.Set("EPDebug." + field, value));
        Host.Frame();
    }

    /// <summary>
    /// Maps each bullet's top letter through G.letterTypes and joins the strings in Bullet.all
    /// order, giving text such as "PREA" for the four bullets.
    /// </summary>
    static string Letters => string.Concat(Bullet.all.Select(b => G.letterTypes[(int)b.topletter.type].str));

    [Fact]
    public void GenerationActionsBuildBoardsFromTheShippedWords()
    {
        // The expected "PREA" shows that mixed case comes out upper case and that the repeated p
        // appears once.
        Set("requiredGenLetters", "prEap");
        Set("gen");
        Assert.Equal("PREA", Letters);
        Assert.Contains("genning...", log);
        Assert.All(Puzzle.instance.currSaved.pieces, p => Assert.Contains(p.word, Dic.all));
        Assert.Equal(Dic.gen_numPossibleWords, Puzzle.instance.currSaved.pieces.Count);
        Set("requiredGenLetters", "ABCDEF");
        Set("gen");
        // Six letters are refused with a log line. A message logged as an error would fail the
        // test in Dispose.
        Assert.Contains("too many letters", log);
        // With no required letters, "specific" and then a regeneration both still produce PREA.
        Set("requiredGenLetters", "");
        Set("specific");
        Assert.Equal("PREA", Letters);
        Set("regenWithSameLetters");
        Assert.Equal("PREA", Letters);
        Set("requiredGenLetters", "PRE");
        Set("gen4");
        Assert.Equal(4, Letters.Length);
        Assert.StartsWith("PRE", Letters);
        // Checks that gen4 keeps the required PRE at the front, adds exactly one letter and
        // repeats none.
        Assert.Equal(Letters.Length, Letters.Distinct().Count());
    }

    [Fact]
    public void SolveDumpAndLoadActionsWorkOnTheBoard()
    {
        // While preventGameWin is set, a fully solved board still exists after three seconds. Once
        // it is cleared, the board is gone after a win.
        Set("preventGameWin");
        Set("loadSpecific");
        Assert.Same(G.savedPuzzles[1], Puzzle.instance.currSaved);
        Set("dump");
        // The dump writes the loaded saved puzzle as Unity JSON in the last log line.
        Assert.Equal(JsonUtility.ToJson(G.savedPuzzles[1]), log.Last());
        Set("solveNow");
        Assert.All(BlockLetter.all, b => Assert.True(b.Filled()));
        Host.Wait(3);
        Assert.NotNull(Find("Board"));
        Set("preventGameWin", "false");
        Set("solve");
        Set("requiredGenLetters", "PREA");
        Set("gen");
        Assert.All(BlockLetter.all, b => Assert.True(b.Filled()));
        Host.Wait(3);
        Assert.Null(Find("Board"));
        Set("loadRandom");
        Assert.Contains(Puzzle.instance.currSaved, G.saved4);
        Set("levelSelect");
        // Asserts that level select rebuilds twelve level buttons and removes the board.
        Assert.Equal(12, LevelButton.all.Count);
        Assert.Null(Find("Board"));
    }

    [Fact]
    public void EconomyAndStageCheatsChangeTheSave()
    {
        Set("temp");
        Set("temp2");
        // Temp and temp2 together leave 95 keys and 1090 coins on disk; cheats then add 999 to
        // each counter in memory.
        Assert.Equal(95, Saved().nkeys);
        Assert.Equal(1090, Saved().ncoins);
        Set("cheats");
        Assert.Equal(1094, SaveData.instance.nkeys);
        Assert.Equal(2089, SaveData.instance.ncoins);
        Set("nextStageSet");
        Assert.Equal(1, Saved().setnumber);
        Set("fillBonusWords");
        Assert.Equal(12, Puzzle.instance.bonusWords.Count);
        Set("newgame");
        Assert.Equal(0, Saved().setnumber);
        Assert.Equal(5, SaveData.instance.nkeys);
    }

    [Fact]
    public void WordActionsReadTheDictionaries()
    {
        foreach (var (word, kind) in new[] { ("reap", "common"), ("abbot", "bonus"), ("qzx", "no") })
        {
            Set("wordTry", word);
            Set("tryWord");
            Assert.Equal(word + " - " + kind, log.Last());
        }
        Set("reloadWords");
        Assert.Equal("count " + DicBig.all.Count, log.Last());
        Set("dumpthreeones");
        var threes = log.Last().Split('|');
        Assert.Equal("", threes.Last());
        // The dump ends with a separator, so the last split part is empty. Every other part has
        // three distinct characters.
        Assert.All(threes.SkipLast(1), t => Assert.Equal(3, t.Distinct().Count()));
    }

    [Fact]
    public void AdActionsShowTheirPlacements()
    {
        Set("showReward");
        Assert.Equal(1000, SaveData.instance.ncoins);
        Assert.Contains("Advertisement.Show rewardedVideo", log);
        Set("showInter");
        Assert.Contains("Advertisement.Show video", log);
    }

    [Fact]
    public void AnimationDumpPrintsFrameTablesOfTheSkeleton()
    {
        Set("dumpAnims");
        Host.Frame();
        // The dump appears a frame after the switch, as one log line of C# frame tables. Its
        // spawned object is gone afterward.
        var dump = log.Single(l => l.StartsWith("public static Frame[]"));
        Assert.Contains("public static Frame[] JellyTap = new[]{new Frame{scale=new Vector2(1.009f ,1f)},", dump);
        Assert.Contains("new Frame{scale=new Vector2(1f ,1f)},};", dump);
        Assert.Contains("{\"JellyAppear\", JellyAppear}, {\"JellyTap\", JellyTap},", dump);
        Assert.Null(Find("AnimsDump(Clone)"));
    }
}
