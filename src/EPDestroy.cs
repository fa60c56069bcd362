/*
 * Destroys its own GameObject after time seconds, or when a listed effect component on target is
 * destroyed.
 */
using UnityEngine;

public class EPDestroy : Entity {
    public GameObject target;
    public float time = -1;

    public override void Start() {
    }

    public override void Update() {
        // A negative time means no timer; the default of -1 relies only on the target rule. time =
        // 2 destroys after about two seconds of frames.
        if (time >= 0) {
            time -= Time.deltaTime;
            if (time <= 0) {
                Destroy(gameObject);
            }
        }
    }

    public override void OnOtherDestroy(Entity entity) {
        if (!(entity is EPInterp || entity is EPEnlarge || entity is EPBobble || entity is EPBobbleAngle || entity is EPSpasm || entity is EPScale || entity is EPShake)) {
            return; // we only care about destroying if these components are destroyed
        }
        if (target != null) {
            if (entity.gameObject == target) {
                Destroy(gameObject);
            }
        }
    }
}
