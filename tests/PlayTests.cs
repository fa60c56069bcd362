/*
 * Drives the puzzle scene through the GameTest helpers by typing words and tapping objects by
 * name. It then checks the board sprites, the input row, coin and hint counts, and what Saved()
 * returns. Each test first opens a puzzle, either with OpenPuzzle or by its letters with
 * LoadPuzzle. Host.Wait advances time before the checks that the test expects to lag behind the
 * input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    static BlockLetter[] Blocks => BlockLetter.all.ToArray();
    /// <summary>
    /// A block counts as shown once its child named Sprite has a non-null sprite.
    /// </summary>
    static bool Shown(BlockLetter b) => b.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite != null;
    static string Input => TextOf("InputRow");
    /// <summary>
    /// Single throws unless exactly one block sits at (x, y), so a wrong coordinate stops the test
    /// at once.
    /// </summary>
    static string Block(int x, int y) => BlockLetter.all.Single(b => b.x == x && b.y == y).name;
    /// <summary>
    /// Exactly one child whose name starts with Base must be active on the bullet, and its name is
    /// the result.
    /// </summary>
    static string Base(string bullet) => Find(bullet).transform.Cast<Transform>().Single(t => t.gameObject.activeSelf && t.name.StartsWith("Base")).name;

    [Fact]
    public void TappedBoardWordRevealsItsBlocksAndIsSaved()
    {
        OpenPuzzle();
        var word = Puzzle.instance.currSaved.pieces.OrderBy(p => p.word.Length).First().word;
        Assert.DoesNotContain(Blocks, Shown);
        Type(word);
        Host.Wait(0.5f);
        // No sprite was shown before typing, so exactly word.Length sprites appear, one per
        // letter.
        Assert.Equal(word.Length, Blocks.Count(Shown));
        Assert.Equal("", Input);
        // The progress entry is the one whose bullets equal the puzzle's letters, and its blocks
        // list gains one entry per revealed block.
        var progress = Saved().progresses.Single(p => p.bullets == Puzzle.instance.currSaved.letters);
        Assert.Contains(word, progress.words);
        Assert.Equal(word.Length, progress.blocks.Count);
    }

    [Fact]
    public void BonusWordPaysItsCoinsAtTheBonusButtonOnce()
    {
        LoadPuzzle("OKSA");
        Type("SOS");
        Assert.Equal(new[] { "SOS" }, Puzzle.instance.bonusWords);
        // The bonus word releases six coin rewards. Two seconds later CoinReward.all is empty and
        // the balance reads 1006.
        Assert.Equal(6, CoinReward.all.Count);
        Host.Wait(2);
        Assert.Empty(CoinReward.all);
        Assert.Equal(1006, SaveData.instance.ncoins);
        Assert.Equal("6", TextOf("BonusWordsButton/Count"));
        // Typing the same bonus word again clears the row without a shake and adds no coins.
        Type("SOS");
        Host.Wait(2);
        Assert.Equal("", Input);
        Assert.Null(Find("InputRow").GetComponent<EPShake>());
        Assert.Equal(1006, SaveData.instance.ncoins);
    }

    [Fact]
    public void WrongWordShakesAndClearsWhileAStartWaits()
    {
        LoadPuzzle("OKSA");
        // SA is kept without a shake. Tapping K makes it SAK, which is cleared with a shake and
        // counts as neither a bonus nor a board word.
        Type("SA");
        Assert.Equal("SA", Input);
        Assert.Null(Find("InputRow").GetComponent<EPShake>());
        Tap("Bullet K");
        Assert.Equal("", Input);
        Assert.NotNull(Find("InputRow").GetComponent<EPShake>());
        Assert.Empty(Puzzle.instance.bonusWords);
        Assert.DoesNotContain(Blocks, Shown);
    }

    [Fact]
    public void WinMarksTheLevelAndReturnsToTheStageSelect()
    {
        OpenPuzzle();
        int level = SaveData.instance.levels.FindIndex(l => l.unlocked);
        // Words already in any saved progress are skipped, so no word is typed twice.
        foreach (var piece in Puzzle.instance.currSaved.pieces.OrderBy(p => p.word.Length))
            if (!SaveData.instance.progresses.Any(p => p.words.Contains(piece.word))) Type(piece.word);
        Assert.All(Blocks, b => Assert.True(b.solved));
        Assert.True(Saved().levels[level].won);
        Host.Wait(4);
        Assert.Equal(12, LevelButton.all.Count);
        Assert.Null(Find("Board"));
        // FindIndex is zero-based while button names are one-based, so index 0 is Level 1.
        Assert.Null(Find("Level " + (level + 1) + "/Letter"));
    }

    [Fact]
    public void MagnifierRevealsATappedBlockAndCompletesCrossedWords()
    {
        LoadPuzzle("OKSA");
        Type("ASK");
        Type("ASKS");
        Type("SOAK");
        Type("SOAKS");
        Assert.Equal("", Input);
        // With the magnifier armed, a bullet tap adds no letter, and tapping block (3, 1) uses up
        // the magnifier.
        Tap("MagButton");
        Assert.True(Puzzle.instance.magging);
        Tap("Bullet S");
        Assert.Equal("", Input);
        Tap(Block(3, 1));
        Assert.False(Puzzle.instance.magging);
        // Each use costs 60 coins: 940 after the first, then 880 after the second, which also
        // completes SASS through block (3, 2).
        Assert.Equal(940, SaveData.instance.ncoins);
        Assert.Equal(6, SaveData.instance.nmags);
        Assert.Equal("6", TextOf("MagButton/New Game Object"));
        Tap("MagButton");
        Tap(Block(3, 2));
        Assert.Contains("SASS", Saved().progresses.Single(p => p.bullets == "OKSA").words);
        Assert.Equal(880, Saved().ncoins);
    }

    [Fact]
    public void WandRevealsThreeBlocksForItsCost()
    {
        OpenPuzzle();
        Tap("WandButton");
        // Coins and a wand are taken and three blocks are saved as soon as the button is tapped,
        // but their sprites only count as shown after a second.
        Assert.Equal(920, SaveData.instance.ncoins);
        Assert.Equal(6, SaveData.instance.nwands);
        Assert.Equal(3, Saved().progresses.Single().blocks.Count);
        Host.Wait(1);
        Assert.Equal(3, Blocks.Count(Shown));
    }

    [Fact]
    public void HintsTakeNoTapsUnaffordable()
    {
        LoadPuzzle("OKSA");
        // Spending 950 leaves 50 coins. Neither hint button then changes anything, and the
        // magnifier button takes the GrayTint material.
        Puzzle.instance.SpendCoins(950);
        Tap("MagButton");
        Tap("WandButton");
        Assert.False(Puzzle.instance.magging);
        Assert.Equal(50, SaveData.instance.ncoins);
        Assert.Equal("GrayTint", Find("MagButton/Button").GetComponent<UnityEngine.UI.Image>().material.name);
    }

    [Fact]
    public void BulletBasesFollowTheUnsolvedWords()
    {
        LoadPuzzle("KXES");
        Assert.Equal("BaseGray", Base("Bullet X"));
        Tap("Bullet S");
        Assert.Equal("Base", Base("Bullet E"));
        Assert.Equal("BaseYellow", Base("Bullet K"));
    }

    [Fact]
    public void ProgressComesBackAfterARestartAndTheBackButton()
    {
        OpenPuzzle();
        int level = SaveData.instance.levels.FindIndex(l => l.unlocked);
        var word = Puzzle.instance.currSaved.pieces.OrderBy(p => p.word.Length).First().word;
        Type(word);
        // Back leads to the 12-button stage select. Start() is then called again before the level
        // is reopened by its one-based name.
        Tap("BackButton");
        Host.Wait(2);
        Assert.Equal(12, LevelButton.all.Count);
        Start();
        Tap("Level " + (level + 1));
        Host.Wait(2);
        Assert.Equal(word.Length, Blocks.Count(Shown));
        // Restored blocks show their sprites, and no block carries an EPAnim component.
        Assert.All(Blocks, b => Assert.Null(b.GetComponent<EPAnim>()));
    }
}
