/*
 * Coin shop popup. On Start it registers itself with Puzzle so that a finished rewarded ad can
 * call DoReward, and it starts IAP. It builds five buttons: the first four buy coin packs and the
 * fifth shows a rewarded ad. A coroutine then polls to disable the buttons while coins are at the
 * cap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CoinsPopup : Entity {
    private PopupButtons buttons;
    private List<GameObject> items;
    private PopupButtons btns;

    public override void Awake() {
        base.Awake();
    }

    // Use this for initialization
    public override void Start() {
        base.Start();

        Puzzle.instance.popupCoins = this;

        IAP.instance.InitializePurchasing();

        btns = gameObject.AddComponent<PopupButtons>();
        btns.Init();

        // PopupButtons.Init must produce at least five buttons, or the indexing here throws.
        btns.buttons[0].onTap.AddListener(Button1);
        btns.buttons[1].onTap.AddListener(Button2);
        btns.buttons[2].onTap.AddListener(Button3);
        btns.buttons[3].onTap.AddListener(Button4);
        btns.buttons[4].onTap.AddListener(Button5);

        ApplyData(btns.buttons[0], G.pur_coins1);
        ApplyData(btns.buttons[1], G.pur_coins2);
        ApplyData(btns.buttons[2], G.pur_coins3);
        ApplyData(btns.buttons[3], G.pur_coins4);

        StartCoroutine("Think");
    }

    /// <summary>
    /// Stores the purchase data on the button and sets its label to BUY instead of a price.
    /// </summary>
    private void ApplyData(EPButton button, G.Purchase purData) {
        button.purData = purData;
        Text t = button.transform.Find("PriceText").GetComponent<Text>();
        t.text = "BUY";
        print("buy " + t.text);
    }

    // Update is called once per frame
    public override void Update() {
        base.Update();
    }

    IEnumerator Think() {
        while(true) {
            if(btns != null && btns.buttons.Count > 0) {
                foreach(EPButton button in btns.buttons) {
                    // Checked every 0.25 s. Every button, including the ad button, is toggled off
                    // while SaveData.instance.ncoins is at or above Puzzle.maxcoins, and back on
                    // below it.
                    if(SaveData.instance.ncoins >= Puzzle.maxcoins) {
                        button.Toggle(false);
                    }
                    else {
                        button.Toggle(true);
                    }
                }
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    void UpdateGrays() {

    }

    void Button1() {
            // Each pack is requested by its android product ID.
            IAP.instance.BuyProductID(G.pur_coins1.android);
    }

    void Button2() {
            IAP.instance.BuyProductID(G.pur_coins2.android);
    }

    void Button3() {
            IAP.instance.BuyProductID(G.pur_coins3.android);
    }

    void Button4() {
            IAP.instance.BuyProductID(G.pur_coins4.android);
    }

    void Button5() {
            Ads.instance.ShowRewarded();
    }

    public void DoReward() {
        Puzzle.instance.GiveCoins(500, true, true);
    }
}
