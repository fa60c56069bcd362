/*
 * Bakes the scale of the skeleton's bone named blue into C# source text. For each animation it
 * pauses a track, steps it frame by frame at 60 FPS and records ScaleX and ScaleY per frame. It
 * then prints the arrays plus a name-to-array dictionary and destroys its own GameObject.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;
using Spine.Unity.Playables;

using UnityEngine;

public class AnimDump : Entity {

    private SkeletonAnimation skelAnim;

    public override void Start() {
        skelAnim = GetComponent<SkeletonAnimation>();
        Bone bone = skelAnim.skeleton.FindBone("blue");

        string result = "";

        foreach(Spine.Animation anim in skelAnim.skeleton.Data.Animations) {

            result += "public static Frame[] " + anim.Name + " = new[]{";

            TrackEntry track = SetAnim(0, anim.Name);
            track.TimeScale = 0; // Pause.
            // The frame count rounds up: a 0.5 s animation gives 30 frames sampled at 0 to 29/60
            // s, and the last one is moved to exactly 0.5 s.
            int len = Mathf.CeilToInt(anim.Duration * fps);
            for(int i = 0; i < len; i++) // Snap to 60 FPS each frame.
            {
                // Fix roundoff error resulting in 59th frame being empty.
                float trackTime = i * fixed_dt;
                if(i == len - 1) {
                    trackTime = anim.Duration;
                }

                track.TrackTime = trackTime;
                // A zero-time update poses the skeleton at the track time just set, so the bone
                // values read next match that frame.
                skelAnim.Update(0);

                result += "new Frame{scale=new Vector2(" + bone.ScaleX + "f ," + bone.ScaleY + "f)},";
            }
            result += "};\n";
        }

        result += "public static Dictionary<string, Frame[]> sets = new Dictionary<string, Frame[]>{ ";
        foreach(Spine.Animation anim in skelAnim.skeleton.Data.Animations) {
            result += "{\"" + anim.Name + "\", " + anim.Name + "}, ";
        }
        result += " };";

        print(result);

        Destroy(gameObject);
    }

    protected TrackEntry SetAnim(int index, string name, bool loop = false) {
        // Clearing first leaves only the sampled animation on the skeleton.
        skelAnim.state.ClearTracks();
        var t = skelAnim.state.SetAnimation(index, name, loop);
        t.EventThreshold = 1;
        return t;
    }

    public override void Update() {

    }

    public static int fps = 60;
    /// <summary>
    /// Computed once from fps at static initialization, so changing fps later does not change it.
    /// </summary>
    public static float fixed_dt = 1f / fps;
}
