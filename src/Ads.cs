/*
 * Wraps Unity Ads for the game. Awake publishes the component as a static singleton and
 * initializes the ad service. ShowRewarded plays the rewarded placement, and a finished view pays
 * out through whichever reward popups Puzzle currently holds. ShowInterstitial plays the plain
 * video placement with no result callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class Ads : Entity {
    public static Ads instance;

    public override void Awake() {
        base.Awake();
        instance = this;

        Init();
    }



    // Use this for initialization
    void Init() {
        print("skywords ads init");
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }

    // Update is called once per frame
    public override void Update() {

    }

    public void ShowRewarded() {
        print("skywords ShowRewarded");

        // When the placement is not ready the call does nothing, so no reward can follow.
        if(Advertisement.IsReady("rewardedVideo")) {
            print("skywords showing reward video!");
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result) {
        switch(result) {
            case ShowResult.Finished:
            // Both popups are checked separately, so if both are open each one grants its reward
            // for a single finished view.
            if(Puzzle.instance.popupKeys != null) {
                Puzzle.instance.popupKeys.DoReward();
            }
            if(Puzzle.instance.popupCoins != null) {
                Puzzle.instance.popupCoins.DoReward();
            }

            break;
            case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
            case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }

    public void StopRewarded() {

    }

    public void ShowInterstitial() {
        if(Advertisement.IsReady("video")) {
            Advertisement.Show("video");
        }
    }
}
