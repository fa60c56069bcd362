using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keys shop popup: four purchase buttons, a fifth for a rewarded video, and the time to the next
/// free key.
/// </summary>
public class KeysPopup : Entity {
    private PopupButtons btns;
    private Text freeText;

    public override void Start() {
        base.Start();

        // Registering here lets the ad callback reach this popup's DoReward.
        Puzzle.instance.popupKeys = this;

        IAP.instance.InitializePurchasing();

        btns = gameObject.AddComponent<PopupButtons>();
        btns.Init();

        for(int i = 0; i < G.purKeys.Length; i++) {
            G.Purchase pur = G.purKeys[i];
            btns.buttons[i].purData = pur;
            btns.buttons[i].onTap.AddListener(delegate { IAP.instance.BuyProductID(pur.android); });
        }
        btns.buttons[4].onTap.AddListener(Ads.instance.ShowRewarded);

        freeText = transform.Find("FreeText").GetComponent<Text>();
    }

    public override void Update() {
        base.Update();
        freeText.text = "Free key in " + Fensatia.SecondsToSentence(SaveData.instance.NextFree());
    }

    public void DoReward() {
        // Reward for a finished rewarded video.
        Puzzle.instance.GiveKeys(5, true, true);
    }
}
