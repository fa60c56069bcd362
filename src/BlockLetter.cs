/*
 * A grid cell letter that knows its target letter and can be revealed, either by a delayed wand
 * effect or by a tap while Puzzle.magging is set. Each reveal runs the puzzle's win and progress
 * checks and records the cell as solved in save data. Live instances are tracked in a static list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BlockLetter : Letter {
    public bool ongrid = false;
    public int x;
    public int y;
    public bool solved = false;
    public G.ELetter desired;

    private EPButton button;

    public static List<BlockLetter> all = new List<BlockLetter>();

    public override void Awake() {
        base.Awake();

        all.Add(this);

        // The number is the list size after adding, so names can repeat once blocks have been
        // destroyed.
        gameObject.name = "block " + all.Count;

        button = gameObject.GetComponent<EPButton>();
        button.onTap.AddListener(OnTap);
    }

    public override void OnDestroy() {
        all.Remove(this);
    }

    // Use this for initialization
    public override void Start() {
        base.Start();
    }

    // Update is called once per frame
    public override void Update() {
        base.Update();
    }

    public bool Filled() {
        return desired == type;
    }

    public void WandReveal(float delay = 0) {
        // The cell is marked solved at once, so a tap during the delay cannot reveal it a second
        // time. Invoke finds MagicReveal by name.
        solved = true;
        Invoke("MagicReveal", delay);
    }

    public void MagicReveal() {
        ParticleSystem peff = CreateExplodePeff("peffs/CellExplode2", 0, 0, 0, 1);
        peff.transform.position = transform.position;
        peff.transform.localPosition = new Vector3(peff.transform.localPosition.x, peff.transform.localPosition.y, -50);
        peff.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        Reveal();
    }

    /// <summary>
    /// Always returns true. Passing false skips the jelly and ring animation but still runs every
    /// puzzle check and the save.
    /// </summary>
    public bool Reveal(bool anim = true) {
        solved = true;
        SetType(desired);

        if(anim)
            Anim();

        // keep up to date saved data
        Puzzle.instance.CheckGameWin();
        Puzzle.instance.CheckPiecesSolved();
        Puzzle.instance.CheckGrayBullets();
        Puzzle.instance.CheckSpecials();
        SaveData.instance.BlockAsSolved(Puzzle.instance.currSaved.letters, this);

        return true;
    }

    public void Anim() {
        EPAnim.Apply(gameObject, "JellyTap");

        Vector3 p = Fensatia.Position(gameObject);
        CreateExplodePeff("peffs/Ring4", p.x, p.y, G.peffDepth, 0.5f);
    }

    private void OnTap() {
        Puzzle pl = Puzzle.instance;
        // Coins are spent only in that mode and only on an unsolved cell. StopMagging ends the
        // mode after one reveal.
        if(pl.magging == true && !solved) {
            pl.SpendCoins(G.magCost, false);
            pl.DidMag();
            Reveal();
            pl.StopMagging();
            EPAudio.instance.Play(EPAudio.instance.revealLetter);
        }
    }
}
