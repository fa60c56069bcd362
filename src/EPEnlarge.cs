/*
 * Eases the object's scale between scale0 and scale0 × scaleEnlarge. Enlarge and ShrinkBack only
 * choose the direction of the progress t.
 */
using UnityEngine;
using UnityEngine.UI;

public class EPEnlarge : Entity {
    public Vector3 scale0;
    public float tstep = 5;
    public float scaleEnlarge = 1.15f;
    float t;
    bool enlarging;

    public override void Start() {
        base.Start();
        // The base scale is captured at Start, so the scale set before then is the one the effect
        // returns to.
        scale0 = transform.localScale;
    }

    public override void Update() {
        base.Update();

        // While an EPSpasm is on the same object, this effect stops writing scale and t stays
        // frozen.
        if (gameObject.GetComponent<EPSpasm>() == null) {
            if (enlarging) {
                // t advances by tstep per second; the default 5 reaches full size in 0.2 s.
                t += tstep * Time.deltaTime;
                if (t > 1) t = 1;
                var scale = Mathf.Lerp(1, scaleEnlarge, Easing.Back.Out(t));
                transform.localScale = scale0 * scale;
            }
            else {
                t -= tstep * Time.deltaTime;
                if (t < 0) t = 0;
                var scale = Mathf.Lerp(scaleEnlarge, 1, Easing.Back.Out(1 - t));
                transform.localScale = scale0 * scale;
            }
        }
    }

    public void Enlarge() {
        enlarging = true;
    }

    public void ShrinkBack() {
        enlarging = false;
    }
}
