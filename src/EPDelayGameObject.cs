/*
 * Hides a GameObject and, after a delay, shows it again through Invoke("Activate"), then removes
 * this component.
 */
using UnityEngine;

public class EPDelayGameObject : Entity {
    GameObject obj;
    public override void Start() {
        base.Start();
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public override void Update() {
        base.Update();
    }

    public void Delay(GameObject objToDelay, float delay) {
        obj = objToDelay;
        if (objToDelay != null) {
            objToDelay.SetActive(false);
            Invoke("Activate", delay);
        }
    }

    /// <summary>
    /// If the hidden object is destroyed first, this component removes itself so that Activate
    /// never runs.
    /// </summary>
    public override void OnOtherDestroy(Entity other) {
        base.OnOtherDestroy(other);
        if (other.gameObject == obj) {
            Destroy(this);
        }
    }

    void Activate() {
        if (obj != null) {
            obj.SetActive(true);
        }
        Destroy(this);
    }
}
