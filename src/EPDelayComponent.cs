/*
 * Disables a component, then re-enables it after a delay through Invoke("Activate") and removes
 * itself; a null component leaves it disabled-free and waiting.
 */
using UnityEngine;

public class EPDelayComponent : Entity {
    MonoBehaviour other;
    public override void Start() {
        base.Start();
    }

    public override void Update() {
        base.Update();
    }

    public void Delay(MonoBehaviour component, float delay) {
        other = component;

        if (other != null) {
            other.enabled = false;
            Invoke("Activate", delay);
        }
    }

    void Activate() {
        if (other != null) {
            other.enabled = true;
        }
        Destroy(this);
    }
}
