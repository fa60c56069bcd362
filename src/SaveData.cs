/*
 * Holds the player's saved state: currency counts, 32 level slots, recently used puzzle ids and
 * per-puzzle word and block progress. It is stored and restored through Unity's JsonUtility.
 * GenerateLevels fills the slots for the current setnumber from the puzzle pools in G, and NextSet
 * rebuilds the slots before regenerating. The free-reward timer reads secondsSinceLastKeys on the
 * static instance, so instance must be assigned before any timer method runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Lean;
using UnityEngine.SceneManagement;

[Serializable]
public class SaveData
{
    public static int version0 = 557;
    /// <summary>
    /// Starts at version0, but after LoadJson it holds whatever version the loaded text carried;
    /// the static version0 is never serialized.
    /// </summary>
    public int version = version0;

    public static SaveData instance;

    public int nsaved;

    public static int MaxFrees = 15;
    public static int SecsForFree = 300;

    public int ncoins = 1000;
    public int nkeys = 5;
    public int nmags = 7;
    public int nwands = 7;

    public int secondsSinceLastKeys;

    [Serializable]
    public enum ELevel
    {
        Nothing,
        Puzzle,
        Coins,
        Crown,
        Portal,
        SeaStar,
        Strawberry,
        Teddy,
        Clover
    }
    

    [Serializable]
    public class _Level
    {
        public int index;
        public ELevel etype;
        public bool unlocked;
        public bool won;
        public int puzzleIndex;
    }
    public int setnumber;
    public List<_Level> levels;
    /// <summary>
    /// Private and not marked for serialization, so JsonUtility neither writes nor restores it;
    /// LoadJson leaves its current value.
    /// </summary>
    private int levelsLastStartIndex;
    
    /// <summary>
    /// Puzzle ids handed out by recent GenerateLevels calls, oldest first, trimmed to the latest
    /// 100.
    /// </summary>
    public List<int> prevLevels;

    //'save' progress of words and blocks
    [Serializable]
    public class _LevelProgress
    {
        public string bullets;
        public List<string> words = new List<string>();
        public List<int> blocks = new List<int>(); //y * 10^6 + x: e.g. (y=3, x=4) -> 3*10^6 +4
    }
    public List<_LevelProgress> progresses = new List<_LevelProgress>();
    
    private List<int> levelsToChoose = new List<int>();

    
    public SaveData()
    {
        levels = new List<_Level>();
        for(int k=0; k<32; k++)
        {
            _Level level = new _Level();
            level.index = k;
            levels.Add(level);
        }
        
        prevLevels = new List<int>();
        levelsLastStartIndex = 0; //always start from 0
    }
    
    
    public string SaveJson()
    {
        return JsonUtility.ToJson(this, true);
    }
    
    public void LoadJson(string aJson)
    {
        JsonUtility.FromJsonOverwrite(aJson, this);
    }
    
    /// <summary>
    /// Searches by bullets string and appends a fresh entry on a miss, so later calls with the same
    /// key share that entry.
    /// </summary>
    private _LevelProgress GetProgress(string bullets)
    {
        if(progresses == null)
        {
            progresses = new List<_LevelProgress>();
        }
        
        if(progresses != null)
        {
            foreach(_LevelProgress p in progresses)
            {
                if(p.bullets == bullets)
                {
                    return p;
                }
            }
        }
        
        _LevelProgress saved0 = new _LevelProgress();
        saved0.bullets = bullets;

        progresses.Add(saved0);
        return saved0;
    }
    
    public void BlockAsSolved(string bullets, BlockLetter block) 
    {
        int index = this.BlockToIndex(block);
        var progress = this.GetProgress(bullets);
        if(!progress.blocks.Contains(index))
        {
            progress.blocks.Add(index);
        }
    }
    
    public int BlockToIndex(BlockLetter block)
    {
        // Unique only while x stays below 1000000; a larger x would collide with the next row's
        // keys.
        return block.y * 1000000 + block.x;
    }
    
    /// <summary>
    /// Takes half the saved puzzles (integer division) starting at levelsLastStartIndex, then
    /// advances that start by the same amount, wrapping at the total: with 10 puzzles the start
    /// goes 0, 5, 0. An empty G.savedPuzzles makes the modulo divide by zero.
    /// </summary>
    private void RepickLevelsToChoose() 
    {
        int nthisset = G.savedPuzzles.Length/2;
        int total = G.savedPuzzles.Length;
        levelsToChoose = Fensatia.RandomIndexes(levelsLastStartIndex, nthisset, total);
        levelsLastStartIndex = (levelsLastStartIndex + nthisset) % total;
    }

    public void SaveWord(string bullets, string word) 
    {
        var progress = GetProgress(bullets);
        progress.bullets = bullets;
        progress.words.Add(word);
    }
    
    public void ClearSavedWords() 
    {
        progresses = new List<_LevelProgress>();
    }
    
    public _Level SavedLevel(int index)
    {
        return levels[index];
    }
    
    public void GenerateLevels()
    {
        // Discards all saved word and block progress before the new board is drawn.
        progresses = new List<_LevelProgress>();

        List<int> pool3 = Fensatia.ShallowCopy<int>(G.puzzle3s);
        List<int> pool4 = Fensatia.ShallowCopy<int>(G.puzzle4s);
        List<int> pool5 = Fensatia.ShallowCopy<int>(G.puzzle5s);
        
        // An id is removed from a pool only while that pool holds more than 9 entries, checked
        // before every removal, so this filter never takes a pool below 9.
        foreach(int prev in prevLevels)
        {
            if(pool3.Count > 9)
            {
                pool3.Remove(prev);                
            }
            if(pool4.Count > 9)
            {
                pool4.Remove(prev);                
            }
            if(pool5.Count > 9)
            {
                pool5.Remove(prev);                
            }
        }
        
        int num3 = 1;
        int num4 = 2;
        int num5 = 2;

        // Per-set counts from pool3/pool4/pool5: sets up to 2 get 1/1/1, set 3 gets 1/2/1, sets
        // 4-5 get 1/3/3, and later sets get 4 and 3 of the last two kinds with a 60% chance of no
        // pool3 puzzle.
        if(setnumber <= 2)
        {
            num4 -= 1;
            num5 -= 1;
            
        }
        else if(setnumber <= 3)
        {
            num5 -= 1;
        }
        else if(setnumber <= 5)
        {
            num5 += 1;
            num4 += 1;
        }
        else
        {
            if(Fensatia.RandomRange(0.0f, 1.0f) < 0.6f)
            {
                num3 -= 1;
            }
            num5 += 1;
            num4 += 1;
            num4 += 1;
        }
        
        List<int> puzzles = new List<int>();
        for(int i=0; i<num3; i++)
        {
            int no = Fensatia.PickRandom(pool3, true);
            prevLevels.Add(no);
            puzzles.Add(no);

        }
        for(int i=0; i<num4; i++)
        {
            int no = Fensatia.PickRandom(pool4, true); 
            prevLevels.Add(no);
            puzzles.Add(no);
        }
        for(int i=0; i<num5; i++)
        {
            int no = Fensatia.PickRandom(pool5, true); 
            prevLevels.Add(no);
            puzzles.Add(no);
        }
        while(prevLevels.Count > 100)
        {
            prevLevels.RemoveAt(0);
        }
        
        //one portal per screen!
        
        int nportals = 1;
        
        ELevel[] otherLevels = new ELevel[] {ELevel.Clover
                                            ,ELevel.Crown
                                            ,ELevel.SeaStar
                                            ,ELevel.Strawberry
                                            ,ELevel.Teddy};
        
        int puzzlesIndex = 0;
        
        // Slots are visited in shuffled order. The first visited slot becomes the portal, the next
        // num3+num4+num5 take puzzles, and each remaining slot gets a random type from
        // otherLevels. Every index must stay below 32, the size of levels.
        List<int> indexes = Fensatia.ShuffledCopy(Fensatia.Enumerate(0,G.numLevels));
        
        for(int i=0; i<G.numLevels; i++)
        {
            int index = indexes[i];
            
            _Level level = levels[index];
            
            if(nportals > 0)
            {
                level.etype = ELevel.Portal;
                nportals = 0;
            }
            else if(num3 > 0 || num4 > 0 || num5 > 0)
            {
                level.etype = ELevel.Puzzle;
                if(num3 > 0)
                {
                    // puzzles was filled with pool3 ids first, then pool4, then pool5, so
                    // advancing puzzlesIndex in the same order pairs each slot with an id of the
                    // kind being counted.
                    level.puzzleIndex = puzzles[puzzlesIndex];
                    pool3.RemoveAt(0);
                    puzzlesIndex ++;
                    num3 --;
                }
                else if(num4 > 0)
                {
                    level.puzzleIndex = puzzles[puzzlesIndex];
                    pool4.RemoveAt(0);
                    num4 --;
                    puzzlesIndex ++;
                }
                else if(num5 > 0)
                {
                    level.puzzleIndex = puzzles[puzzlesIndex];
                    pool5.RemoveAt(0);
                    num5 --;
                    puzzlesIndex ++;
                }
            }
            else
            {
                level.etype = Fensatia.RandomElement(otherLevels);
            }
            
        }
    }
    
    public int NumLevelsWon()
    {
        int nwon = 0;
        for(int i=0; i<G.numLevels; i++)
        {
            if(levels[i].won)
            {
                nwon++;
            }
        }
        return nwon;
    }
    
    public int NumLevelsNotWon()
    {
        int nNotWon = 0;
        for(int i=0; i<G.numLevels; i++)
        {
            if(!levels[i].won)
            {
                nNotWon++;
            }
        }
        return nNotWon;
    }
    

    /// <summary>
    /// Fresh slots drop every won and unlocked flag. setnumber rises before GenerateLevels so the
    /// new set's counts apply.
    /// </summary>
    public void NextSet()
    {
        levels = new List<_Level>();
        for(int k=0; k<32; k++)
        {
            _Level level = new _Level();
            level.index = k;
            levels.Add(level);
        }


        setnumber++;
        GenerateLevels();
        ClearSavedWords();
    }
    
    
    /// <summary>
    /// Whole seconds from a fixed UTC reference moment to now; the free-reward timer stores and
    /// compares values on this scale.
    /// </summary>
    public int TotalSeconds()
    {
        return (int)(DateTime.UtcNow.Subtract(new System.DateTime(1999, 1, 1, 0, 0, 0))).TotalSeconds;
    }
    
    public int FreesDiff()
    {
        return TotalSeconds() - instance.secondsSinceLastKeys; // system time - saved time
    }
    
    /// <summary>
    /// Elapsed time minus the time already turned into rewards, subtracted from SecsForFree and
    /// floored at 0. Example: 750 s gives 2 frees and 150 s left over, so 150 s remain. At the 15
    /// cap, 6000 s gives 300 - 1500 = -1200, returned as 0.
    /// </summary>
    public int NextFree()
    {
        int diff = FreesDiff();
        
        int returns =  NumFrees();
        
        int secsfromfrees = SaveData.SecsForFree*returns;
        diff -= secsfromfrees;
        
        int tonextfree = SaveData.SecsForFree - diff;
        if(tonextfree < 0)
        {
            tonextfree = 0;
        }
        return tonextfree;
    }
    

    /// <summary>
    /// Counts whole SecsForFree periods since secondsSinceLastKeys, clamped to 0..MaxFrees: 750 s
    /// gives 2 and 6000 s gives 15. A zero or negative difference, such as after the clock is set
    /// back, resets the stored moment to now; NextFree triggers this as well.
    /// </summary>
    public int NumFrees()
    {
        int curtime = TotalSeconds();
        
        int diff = FreesDiff();
        
        int keytime = SaveData.SecsForFree;
        
        if(diff <= 0)
        {
            instance.secondsSinceLastKeys = curtime;
        }
        
        {
            return Mathf.Clamp(diff / keytime, 0, SaveData.MaxFrees);
        }
    }
}
