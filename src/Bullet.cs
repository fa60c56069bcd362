/*
 * A tappable letter in the input row. It registers itself in a static list and shrinks and offsets
 * its Letter. On tap it asks Puzzle whether input is allowed before creating a letter input tied
 * to this bullet. Gray switches which of three base child objects is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class Bullet : Entity {
    private EPButton button;
    public Letter topletter { get; private set; }
    private bool used = false;
    public static List<Bullet> all = new List<Bullet>();
    private GameObject basegreen;
    private GameObject basegray;
    private GameObject baseyellow;

    public override void Awake() {
        base.Awake();

        all.Add(this);
        topletter = GetComponent<Letter>();
        topletter.SetScale(0.2f);
        topletter.Nudge(new Vector3(3, -1f));

        basegreen = transform.Find("Base").gameObject;
        basegray = transform.Find("BaseGray").gameObject;
        baseyellow = transform.Find("BaseYellow").gameObject;
        // Needs the three base children found above; the bullet starts on the green base.
        Gray(false);
    }

    public override void OnDestroy() {
        base.OnDestroy();
        all.Remove(this);
    }

    // Use this for initialization
    public override void Start() {
        button = GetComponent<EPButton>();
        button.s_tap = "type";
        button.onTap.AddListener(OnButtonTap);
        button.onUp.AddListener(OnButtonUp);
    }

    // Update is called once per frame
    public override void Update() {

    }

    public void Reset() {
        used = false;
    }

    /// <summary>
    /// Creates an input only once, until Reset clears the used flag. Unlike the tap path, it does
    /// not consult CheckCanEnterInput.
    /// </summary>
    public void OnButtonTouch() {
        if(!used) {
            Puzzle.instance.CreateLetterInput(topletter.type);
            used = true;
        }
    }

    public void OnButtonTap() {
        if(Puzzle.instance.CheckCanEnterInput(this)) {
            Puzzle.instance.CreateLetterInput(topletter.type, this);

            Vector3 p = Fensatia.Position(gameObject);
            CreateExplodePeff("peffs/Ring4", p.x, p.y, G.peffDepth, 1);
        }
    }

    public void OnButtonUp() {

    }

    public bool isgray { get; private set; }
    /// <summary>
    /// Exactly one base is left active: green when not enabled, gray when enabled and dark, and
    /// yellow when enabled otherwise. isgray is true for both the gray and the yellow state.
    /// </summary>
    public void Gray(bool enabled, bool dark = false) {
        isgray = enabled;
        basegreen.SetActive(false);
        basegray.SetActive(false);
        baseyellow.SetActive(false);

        if(enabled) {
            if(dark) {
                basegray.SetActive(true);
                return;
            }
            baseyellow.SetActive(true);
        }
        else {
            basegreen.SetActive(true);
        }
    }
}
