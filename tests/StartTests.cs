/*
 * Checks the stage select a new game opens on, and that a second Start() reads the saved state
 * back. Level buttons are found by their one-based names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Concatenates the sorted sprite names of a level button's active Letter children.
    /// </summary>
    static string LettersShown(string level) => string.Concat(Find(level).transform.Cast<Transform>()
        .Where(t => t.name == "Letter" && t.gameObject.activeSelf).Select(t => t.GetComponent<Image>().sprite.name).OrderBy(s => s));

    [Fact]
    public void NewGameShowsTheStageSelectOfSaveData()
    {
        Assert.Equal(12, LevelButton.all.Count);
        for (int i = 1; i <= 12; i++)
        {
            Assert.NotNull(Find("Level " + i + "/Lock"));
            Assert.NotNull(Find("Level " + i + "/Cloud"));
        }
        Assert.Equal(1, SaveData.instance.levels.Take(12).Count(l => l.etype == SaveData.ELevel.Portal));
        Assert.Equal("STAGE  0", TextOf("SetAnnounce(Clone)"));
        Assert.Equal("5", TextOf("KeysButton/Count"));
        Assert.Equal("1000", TextOf("CoinsButton/Count"));
        Assert.Equal(SaveData.instance.levels.Select(l => l.etype), Saved().levels.Select(l => l.etype));
    }

    [Fact]
    public void SecondStartReadsTheSaveBack()
    {
        int i = Unlock(SaveData.ELevel.Puzzle);
        var puzzle = G.savedPuzzles[SaveData.instance.levels[i].puzzleIndex];
        Start();
        // Unlocking costs a key: a new game shows 5, and the restart reads back 4.
        Assert.Equal(4, SaveData.instance.nkeys);
        Assert.Equal("4", TextOf("KeysButton/Count"));
        Assert.Null(Find("Level " + (i + 1) + "/Lock"));
        // Both sides are sorted, so the order of letters on the button does not matter.
        Assert.Equal(string.Concat(puzzle.letters.OrderBy(c => c)), LettersShown("Level " + (i + 1)));
    }
}
