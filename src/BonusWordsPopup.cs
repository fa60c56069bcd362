/*
 * Shows the bonus words found in the current puzzle as a scrolling list. It clones a hidden
 * template row for each word and shows the coins each word earns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BonusWordsPopup : Entity {
    private GameObject item0;

    public override void Start() {
        base.Start();

        RectTransform content = (RectTransform)transform.Find("ScrollView").Find( "Content");
        // Each row takes 114 units, with a floor of 1000. Twelve words give 1368 and place the
        // content at -684, while five words still give 1000 at -500.
        float y = 114 * Puzzle.instance.bonusWords.Count;
        content.sizeDelta = new Vector2(1209, Mathf.Max(1000, y));
        content.localPosition = new Vector3(content.localPosition.x, -Mathf.Max(1000, y) * 0.5f, content.localPosition.z);
    }

    // Update is called once per frame
    public override void Update() {
        base.Update();
    }

    /// <summary>
    /// Appends every word without removing rows already added.
    /// </summary>
    public void ReAddWords() {
        foreach(string w in Puzzle.instance.bonusWords) {
            AppendWord(w);
        }
    }

    int n = 0;
    public void AppendWord(string word) {
        if(item0 == null) {
            item0 = Fensatia.FindDeepChild(transform, "Item0").gameObject;
        }

        RectTransform rt0 = item0.GetComponent<RectTransform>();
        GameObject go = GameObject.Instantiate(item0);

        if(go != null) {
            go.name = "WordItem " + (n + 1);
            go.transform.SetParent(item0.transform.parent);
            go.SetActive(true);
            go.GetComponent<RectTransform>().localScale = rt0.localScale;
            go.transform.Find("NameText").GetComponent<Text>().text = word;
            Text amount = go.transform.Find("AmountText").GetComponent<Text>();
            // The reward is the letter count times G.bonusCoinsPerLetter; at 2 per letter, a
            // 5-letter word shows +10.
            int a = word.Length * G.bonusCoinsPerLetter;
            amount.text = "+" + a;
        }

        n += 1;
    }
}
