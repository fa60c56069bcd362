/*
 * Tweens the colour of a SpriteRenderer and/or UI Image towards a target over a duration, then
 * removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class EPFade : Entity {
    public delegate float DelEasing(float k);
    DelEasing easing;

    SpriteRenderer rend;
    Image image;
    Color color0, color1;
    float t, dt;

    public override void Awake() {
        base.Awake();
        rend = GetComponent<SpriteRenderer>();
        image = GetComponent<Image>();
    }

    public override void Start() {
        base.Start();
    }

    /// <summary>
    /// Reading prefers the SpriteRenderer, falls back to the Image, and returns black if neither
    /// exists. Writing sets both.
    /// </summary>
    public Color CurrColor {
        get {
            if (rend != null) {
                return rend.color;
            }
            else if (image != null) {
                return image.color;
            }

            return Color.black;
        }

        set {
            if (rend != null) {
                rend.color = value;
            }
            if (image != null) {
                image.color = value;
            }
        }
    }

    public override void Update() {
        base.Update();
        // Nothing happens until Fade sets easing.
        if (easing != null) {
            t += dt * Time.deltaTime;
            // Once t reaches 1 the exact target colour is applied, so easing rounding cannot leave
            // a near miss.
            if (t >= 1) {
                CurrColor = color1;
                Destroy(this);
            }
            else {
                float k = easing(t);
                CurrColor = Color.Lerp(color0, color1, k);
            }
        }
    }

    /// <summary>
    /// Keeps the current RGB and changes only the alpha. With instant set, the alpha is applied and
    /// the component is removed at once.
    /// </summary>
    public void Fade(float a, float dur, DelEasing ease, bool instant = false) {
        if (instant) {
            Color curr = CurrColor;
            CurrColor = new Color(curr.r, curr.g, curr.b, a);
            Destroy(this);
            return;
        }
        Color c = CurrColor;
        Fade(c.r, c.g, c.b, a, dur, ease);
    }

    public void Fade(float r, float g, float b, float a, float dur, DelEasing ease) {
        // A duration below G.epsilon snaps to the colour, which avoids dividing by a near-zero
        // dur.
        if (dur < G.epsilon) {
            CurrColor = new Color(r, g, b, a);
            Destroy(this);
            return;
        }

        color0 = CurrColor;
        color1 = new Color(r, g, b, a);
        easing = ease;

        t = 0;
        // The progress rate is the inverse of the duration; dur 0.5 gives dt 2 per second.
        dt = 1 / dur;
    }
}
