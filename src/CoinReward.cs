/*
 * A flying coin that, when its interpolation finishes, plays a sound, credits the puzzle and
 * destroys itself. The bonus-words variant also adds a bonus coin and grants a coin, a key or
 * both, depending on its flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinReward : Entity {
    public static List<CoinReward> all = new List<CoinReward>();
    public bool givecoin;
    public bool givekey;

    public override void Awake() {
        all.Add(this);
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

    public void OnFinish(EPInterp reward) {

        EPAudio.instance.Play(EPAudio.instance.bip);
        Puzzle.instance.GiveCoins(1);
        Destroy(gameObject);
    }

    public void OnFinishAtBonusWordsButton(EPInterp reward) {
        EPAudio.instance.Play(EPAudio.instance.bip);
        // The bonus coin is always added; the coin and key flags act independently.
        Puzzle.instance.AddBonusCoin();
        if(givecoin) {
            Puzzle.instance.GiveCoins(1);
        }
        if(givekey) {
            Puzzle.instance.GiveKeys(1);
        }
        Destroy(gameObject);
    }
}
