/*
 * Each LateUpdate copies the target's world position, multiplied per axis by xmul and ymul and
 * shifted by offset, into this object's local position. Locked axes are then overwritten with
 * fixed values. When target becomes null, this object destroys itself.
 */
using UnityEngine;

public class EPFollowObject : Entity {
    public GameObject target;
    public Vector3 offset;
    public float xmul = 1, ymul = 1;
    public bool lockx;
    public bool locky;
    public float locked_x, locked_y;
    bool scaling;
    Vector3 relscaling;

    public override void Start() {
        base.Start();
    }

    public override void Update() {
        base.Update();
    }

    /// <summary>
    /// Stores the ratio of this object's scale to the target's, so later target scaling is
    /// mirrored. For example, own x 2 and target x 4 give 0.5, and when the target grows to 6 this
    /// object becomes 3. target must be set and have non-zero x and y scale.
    /// </summary>
    public void EnableScaling() {
        scaling = true;
        relscaling.x = transform.localScale.x / target.transform.localScale.x;
        relscaling.y = transform.localScale.y / target.transform.localScale.y;
        relscaling.z = 1;
    }

    public override void LateUpdate() {
        base.LateUpdate();
        if (target != null) {
            Vector3 p = target.transform.position;
            p.x *= xmul;
            p.y *= ymul;
            p += offset;
            transform.localPosition = p;
            if (scaling) {
                Vector3 s;
                s.x = relscaling.x * target.transform.localScale.x;
                s.y = relscaling.y * target.transform.localScale.y;
                s.z = 1;
                transform.localScale = s;
            }
            // The locks run after the offset and scaling, so they replace the followed value on
            // that axis.
            if (lockx) {
                transform.localPosition = new Vector3(locked_x, transform.localPosition.y, transform.localPosition.z);
            }
            if (locky) {
                transform.localPosition = new Vector3(transform.localPosition.x, locked_y, transform.localPosition.z);
            }
        }
        else {
            Destroy(gameObject);
        }
    }
}
