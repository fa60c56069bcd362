/*
 * Plays short scale animations on a GameObject by multiplying its resting scale by a per-frame
 * factor read from a fixed table. A caller passes a table, or the name of one, to Apply. Apply
 * attaches an EPAnim component if the object has none, records the object's scale at that moment,
 * and starts playback. Each Update turns elapsed time into a frame index using AnimDump.fps and
 * writes the scaled size back through Fensatia.SetScale. After the last frame has been shown, the
 * component removes itself on the following Update, so the object is left at the last frame's
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;
 
/// <summary>
/// Frame-table player that lives as a component on the animated object, deriving from Entity so the
/// base Start and Update run first.
/// </summary>
public class EPAnim : Entity
{
    /// <summary>
    /// 24 frames that grow from about a fifth of full size, overshoot to about 1.35 wide, then
    /// swing to about 1.31 tall, and settle at exactly 1 so the object ends at its original size.
    /// </summary>
    public static Frame[] JellyAppear = new Frame[]
    {
        new Frame { scale = new Vector2(0.191f, 0.191f) },
        new Frame { scale = new Vector2(0.3953978f, 0.3931489f) },
        new Frame { scale = new Vector2(0.5997956f, 0.5952979f) },
        new Frame { scale = new Vector2(0.8041934f, 0.7974468f) },
        new Frame { scale = new Vector2(1.008591f, 0.9995958f) },
        new Frame { scale = new Vector2(1.093415f, 1f) },
        new Frame { scale = new Vector2(1.178f, 1f) },
        new Frame { scale = new Vector2(1.262585f, 1f) },
        new Frame { scale = new Vector2(1.34682f, 1.000103f) },
        new Frame { scale = new Vector2(1.25682f, 1.051436f) },
        new Frame { scale = new Vector2(1.16682f, 1.102769f) },
        new Frame { scale = new Vector2(1.07682f, 1.154103f) },
        new Frame { scale = new Vector2(0.9868199f, 1.205436f) },
        new Frame { scale = new Vector2(0.8968199f, 1.256769f) },
        new Frame { scale = new Vector2(0.807135f, 1.307807f) },
        new Frame { scale = new Vector2(0.8746012f, 1.211606f) },
        new Frame { scale = new Vector2(0.9420675f, 1.115404f) },
        new Frame { scale = new Vector2(1.009534f, 1.019202f) },
        new Frame { scale = new Vector2(1.077f, 0.923f) },
        new Frame { scale = new Vector2(1.064167f, 0.9358333f) },
        new Frame { scale = new Vector2(1.051333f, 0.9486666f) },
        new Frame { scale = new Vector2(1.0385f, 0.9615f) },
        new Frame { scale = new Vector2(1.025667f, 0.9743333f) },
        new Frame { scale = new Vector2(1f, 1f) }
    };

    /// <summary>
    /// 20 frames that start near full size, stretch wide and then tall, and settle back to 1,
    /// giving a squash on an object already at rest.
    /// </summary>
    public static Frame[] JellyTap = new Frame[]
    {
        new Frame { scale = new Vector2(1.009f, 1f) },
        new Frame { scale = new Vector2(1.093458f, 1.034983f) },
        new Frame { scale = new Vector2(1.177916f, 1.069965f) },
        new Frame { scale = new Vector2(1.262373f, 1.104948f) },
        new Frame { scale = new Vector2(1.346831f, 1.13993f) },
        new Frame { scale = new Vector2(1.25718f, 1.167944f) },
        new Frame { scale = new Vector2(1.16718f, 1.195944f) },
        new Frame { scale = new Vector2(1.07718f, 1.223944f) },
        new Frame { scale = new Vector2(0.98718f, 1.251944f) },
        new Frame { scale = new Vector2(0.89718f, 1.279944f) },
        new Frame { scale = new Vector2(0.80718f, 1.307944f) },
        new Frame { scale = new Vector2(0.85191f, 1.243962f) },
        new Frame { scale = new Vector2(0.89691f, 1.179795f) },
        new Frame { scale = new Vector2(0.94191f, 1.115628f) },
        new Frame { scale = new Vector2(0.98691f, 1.051462f) },
        new Frame { scale = new Vector2(1.03191f, 0.987295f) },
        new Frame { scale = new Vector2(1.07691f, 0.9231282f) },
        new Frame { scale = new Vector2(1.057769f, 0.9422308f) },
        new Frame { scale = new Vector2(1.0385f, 0.9615f) },
        new Frame { scale = new Vector2(1f, 1f) }
    };

    /// <summary>
    /// 104 frames that grow slowly from under 5% of full size and jump from about 0.51 to 1 in one
    /// frame. They then wobble wider and taller before easing back to exactly 1.
    /// </summary>
    public static Frame[] Portal = new Frame[]
    {
        new Frame { scale = new Vector2(0.041f, 0.049f) },
        new Frame { scale = new Vector2(0.04236643f, 0.05035503f) },
        new Frame { scale = new Vector2(0.04373286f, 0.05171006f) },
        new Frame { scale = new Vector2(0.04509929f, 0.05306509f) },
        new Frame { scale = new Vector2(0.04646571f, 0.05442012f) },
        new Frame { scale = new Vector2(0.04783214f, 0.05577515f) },
        new Frame { scale = new Vector2(0.04919857f, 0.05713018f) },
        new Frame { scale = new Vector2(0.050565f, 0.05848521f) },
        new Frame { scale = new Vector2(0.05193143f, 0.05984024f) },
        new Frame { scale = new Vector2(0.05329786f, 0.06119527f) },
        new Frame { scale = new Vector2(0.05466428f, 0.06255029f) },
        new Frame { scale = new Vector2(0.05603071f, 0.06390532f) },
        new Frame { scale = new Vector2(0.05739714f, 0.06526036f) },
        new Frame { scale = new Vector2(0.05876357f, 0.06661539f) },
        new Frame { scale = new Vector2(0.06013f, 0.06797042f) },
        new Frame { scale = new Vector2(0.0615853f, 0.06941357f) },
        new Frame { scale = new Vector2(0.06308749f, 0.07090324f) },
        new Frame { scale = new Vector2(0.06458969f, 0.0723929f) },
        new Frame { scale = new Vector2(0.06609189f, 0.07388257f) },
        new Frame { scale = new Vector2(0.06759409f, 0.07537224f) },
        new Frame { scale = new Vector2(0.06909628f, 0.0768619f) },
        new Frame { scale = new Vector2(0.07059848f, 0.07835156f) },
        new Frame { scale = new Vector2(0.07210068f, 0.07984123f) },
        new Frame { scale = new Vector2(0.07360287f, 0.0813309f) },
        new Frame { scale = new Vector2(0.07510507f, 0.08282056f) },
        new Frame { scale = new Vector2(0.07660726f, 0.08431023f) },
        new Frame { scale = new Vector2(0.07810947f, 0.0857999f) },
        new Frame { scale = new Vector2(0.08053273f, 0.08820294f) },
        new Frame { scale = new Vector2(0.08297034f, 0.09062021f) },
        new Frame { scale = new Vector2(0.08540794f, 0.09303748f) },
        new Frame { scale = new Vector2(0.08784553f, 0.09545474f) },
        new Frame { scale = new Vector2(0.09028314f, 0.09787202f) },
        new Frame { scale = new Vector2(0.09272074f, 0.1002893f) },
        new Frame { scale = new Vector2(0.09515835f, 0.1027066f) },
        new Frame { scale = new Vector2(0.09759595f, 0.1051238f) },
        new Frame { scale = new Vector2(0.1000336f, 0.1075411f) },
        new Frame { scale = new Vector2(0.1042129f, 0.1116856f) },
        new Frame { scale = new Vector2(0.1090841f, 0.1165162f) },
        new Frame { scale = new Vector2(0.1139553f, 0.1213467f) },
        new Frame { scale = new Vector2(0.1188265f, 0.1261773f) },
        new Frame { scale = new Vector2(0.1236977f, 0.1310079f) },
        new Frame { scale = new Vector2(0.1285689f, 0.1358384f) },
        new Frame { scale = new Vector2(0.1334401f, 0.140669f) },
        new Frame { scale = new Vector2(0.1413835f, 0.1485461f) },
        new Frame { scale = new Vector2(0.1516142f, 0.1586915f) },
        new Frame { scale = new Vector2(0.161845f, 0.1688369f) },
        new Frame { scale = new Vector2(0.1720757f, 0.1789823f) },
        new Frame { scale = new Vector2(0.1823065f, 0.1891277f) },
        new Frame { scale = new Vector2(0.1957811f, 0.2024899f) },
        new Frame { scale = new Vector2(0.2174868f, 0.2240145f) },
        new Frame { scale = new Vector2(0.2391924f, 0.2455391f) },
        new Frame { scale = new Vector2(0.260898f, 0.2670636f) },
        new Frame { scale = new Vector2(0.2972306f, 0.3030931f) },
        new Frame { scale = new Vector2(0.3446134f, 0.3500807f) },
        new Frame { scale = new Vector2(0.4023275f, 0.4073133f) },
        new Frame { scale = new Vector2(0.5144663f, 0.5185167f) },
        new Frame { scale = new Vector2(1.000074f, 0.9999695f) },
        new Frame { scale = new Vector2(1.037055f, 0.9847271f) },
        new Frame { scale = new Vector2(1.074037f, 0.9694847f) },
        new Frame { scale = new Vector2(1.111019f, 0.9542423f) },
        new Frame { scale = new Vector2(1.148f, 0.939f) },
        new Frame { scale = new Vector2(1.184982f, 0.9237576f) },
        new Frame { scale = new Vector2(1.221963f, 0.9085152f) },
        new Frame { scale = new Vector2(1.258945f, 0.8932728f) },
        new Frame { scale = new Vector2(1.295926f, 0.8780304f) },
        new Frame { scale = new Vector2(1.256164f, 0.9245256f) },
        new Frame { scale = new Vector2(1.216248f, 0.9711442f) },
        new Frame { scale = new Vector2(1.176332f, 1.017763f) },
        new Frame { scale = new Vector2(1.136416f, 1.064382f) },
        new Frame { scale = new Vector2(1.0965f, 1.111f) },
        new Frame { scale = new Vector2(1.056584f, 1.157619f) },
        new Frame { scale = new Vector2(1.016668f, 1.204238f) },
        new Frame { scale = new Vector2(0.9767519f, 1.250856f) },
        new Frame { scale = new Vector2(0.936836f, 1.297475f) },
        new Frame { scale = new Vector2(0.8970361f, 1.343957f) },
        new Frame { scale = new Vector2(0.9150339f, 1.322459f) },
        new Frame { scale = new Vector2(0.9330316f, 1.300962f) },
        new Frame { scale = new Vector2(0.9510294f, 1.279465f) },
        new Frame { scale = new Vector2(0.9690271f, 1.257968f) },
        new Frame { scale = new Vector2(0.9870248f, 1.23647f) },
        new Frame { scale = new Vector2(1.005023f, 1.214973f) },
        new Frame { scale = new Vector2(1.02302f, 1.193476f) },
        new Frame { scale = new Vector2(1.041018f, 1.171978f) },
        new Frame { scale = new Vector2(1.059016f, 1.150481f) },
        new Frame { scale = new Vector2(1.077014f, 1.128984f) },
        new Frame { scale = new Vector2(1.095011f, 1.107486f) },
        new Frame { scale = new Vector2(1.113009f, 1.085989f) },
        new Frame { scale = new Vector2(1.131007f, 1.064492f) },
        new Frame { scale = new Vector2(1.149004f, 1.042995f) },
        new Frame { scale = new Vector2(1.167002f, 1.021497f) },
        new Frame { scale = new Vector2(1.185f, 1f) },
        new Frame { scale = new Vector2(1.171784f, 1f) },
        new Frame { scale = new Vector2(1.158568f, 1f) },
        new Frame { scale = new Vector2(1.145351f, 1f) },
        new Frame { scale = new Vector2(1.132135f, 1f) },
        new Frame { scale = new Vector2(1.118919f, 1f) },
        new Frame { scale = new Vector2(1.105703f, 1f) },
        new Frame { scale = new Vector2(1.092487f, 1f) },
        new Frame { scale = new Vector2(1.07927f, 1f) },
        new Frame { scale = new Vector2(1.066054f, 1f) },
        new Frame { scale = new Vector2(1.052838f, 1f) },
        new Frame { scale = new Vector2(1.039622f, 1f) },
        new Frame { scale = new Vector2(1.026406f, 1f) },
        new Frame { scale = new Vector2(1f, 1f) }
    };

    /// <summary>
    /// 30 frames that narrow the width linearly from 1 to 0.327 while the height stays 1. Unlike
    /// the other sets, it does not end at 1, so the object is left narrower once the component
    /// removes itself.
    /// </summary>
    public static Frame[] Test = new Frame[]
    {
        new Frame { scale = new Vector2(1f, 1f) },
        new Frame { scale = new Vector2(0.9775667f, 1f) },
        new Frame { scale = new Vector2(0.9551333f, 1f) },
        new Frame { scale = new Vector2(0.9327f, 1f) },
        new Frame { scale = new Vector2(0.9102666f, 1f) },
        new Frame { scale = new Vector2(0.8878334f, 1f) },
        new Frame { scale = new Vector2(0.8654f, 1f) },
        new Frame { scale = new Vector2(0.8429667f, 1f) },
        new Frame { scale = new Vector2(0.8205333f, 1f) },
        new Frame { scale = new Vector2(0.7981f, 1f) },
        new Frame { scale = new Vector2(0.7756667f, 1f) },
        new Frame { scale = new Vector2(0.7532333f, 1f) },
        new Frame { scale = new Vector2(0.7308f, 1f) },
        new Frame { scale = new Vector2(0.7083666f, 1f) },
        new Frame { scale = new Vector2(0.6859333f, 1f) },
        new Frame { scale = new Vector2(0.6635f, 1f) },
        new Frame { scale = new Vector2(0.6410667f, 1f) },
        new Frame { scale = new Vector2(0.6186333f, 1f) },
        new Frame { scale = new Vector2(0.5962f, 1f) },
        new Frame { scale = new Vector2(0.5737666f, 1f) },
        new Frame { scale = new Vector2(0.5513333f, 1f) },
        new Frame { scale = new Vector2(0.5289f, 1f) },
        new Frame { scale = new Vector2(0.5064666f, 1f) },
        new Frame { scale = new Vector2(0.4840333f, 1f) },
        new Frame { scale = new Vector2(0.4615999f, 1f) },
        new Frame { scale = new Vector2(0.4391666f, 1f) },
        new Frame { scale = new Vector2(0.4167333f, 1f) },
        new Frame { scale = new Vector2(0.3943f, 1f) },
        new Frame { scale = new Vector2(0.3718666f, 1f) },
        new Frame { scale = new Vector2(0.327f, 1f) }
    };

    /// <summary>
    /// Name lookup used by Apply(GameObject, string). The keys match the field names, and each
    /// entry shares the same array as its field.
    /// </summary>
    public static Dictionary<string, Frame[]> sets = new Dictionary<string, Frame[]>()
    {
        {"JellyAppear", JellyAppear},
        {"JellyTap", JellyTap},
        {"Portal", Portal},
        {"Test", Test}
    };

    private Frame[] frames; // frames array for each animation
    /// <summary>
    /// Seconds elapsed since Play. It is advanced after the index is computed, so the first Update
    /// always shows frame 0.
    /// </summary>
    private float time;
    private int frameIndex;
    /// <summary>
    /// Resting scale that every frame multiplies. It is captured only when the component is first
    /// added, so replaying on an object mid-animation scales from the original size rather than
    /// from the currently distorted one.
    /// </summary>
    public Vector3 scale0;
    /// <summary>
    /// Set once the last frame has been applied. The component is destroyed on the next Update
    /// unless Play clears the flag first.
    /// </summary>
    private bool shouldDestroy;

    /// <summary>
    /// An unknown name makes the dictionary indexer throw KeyNotFoundException before any component
    /// is touched.
    /// </summary>
    public static void Apply(GameObject obj, string frames)
    {
        Apply(obj, sets[frames]);
    }
    
    public static void Apply(GameObject obj, Frame[] frames)
    {
        // A new component is added only when none exists, so scale0 is read while the object is
        // still undistorted. A running animation is restarted instead of being stacked with a
        // second component.
        if (obj.GetComponent<EPAnim>() == null)
        {
            EPAnim p = obj.AddComponent<EPAnim>();
            p.scale0 = Fensatia.Scale(obj);
        }

        // Fetches whichever component is now present, new or existing, so both paths share the
        // same Play call.
        var epa = Fensatia.SingleComponent<EPAnim>(obj);
        epa.Play(frames);
    }

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Advances playback by one tick and applies the current frame's factors to scale0 on x and y.
    /// </summary>
    public override void Update()
    {
        base.Update(); 

        // Destroy(this) removes only this component, leaving the object at the scale set on the
        // previous Update.
        if (shouldDestroy)
        {  
            Destroy(this);
            return;
        }
        // The index comes from time rather than from a counter, so skipped or slow frames jump
        // ahead instead of stretching the animation. For example, at a rate of 30 and time 0.1 s,
        // FloorToInt(3.0) gives index 3.
        frameIndex = Mathf.FloorToInt(time * AnimDump.fps);
        time += Time.deltaTime;
        // A late tick can overshoot the end. Clamping makes sure the final frame is always drawn
        // once before removal. For example, 24 frames at a rate of 30 reach index 24 after 0.8 s,
        // which clamps to 23.
        if (frameIndex >= frames.Length)
        {
            frameIndex = frames.Length - 1;
            shouldDestroy = true;
        }
        
        Frame cFrame = frames[frameIndex];
        // Start from the recorded resting scale every tick so the factors never compound. With
        // scale0 = (2, 2, 1) and frame (1.35, 1), the result is (2.7, 2, 1).
        Vector3 scale = scale0;
        scale.x *= cFrame.scale.x;
        scale.y *= cFrame.scale.y;
        // Depth is never animated: z always stays at the resting value.
        scale.z = scale0.z;

        Fensatia.SetScale(gameObject, scale);
    }

    /// <summary>
    /// Restarts from frame 0 with the given table. It also clears shouldDestroy, so calling it just
    /// after the last frame keeps the component alive. The array is stored by reference, so changes
    /// to a shared table show up on the next tick.
    /// </summary>
    public void Play(Frame[] _frames)
    {
        frames = _frames;
        time = 0;
        frameIndex = 0;
        shouldDestroy = false;
    }

    /// <summary>
    /// One animation step. Its x and y are multipliers on the resting scale, where (1, 1) means
    /// unchanged size.
    /// </summary>
    public class Frame
    {
        public Vector2 scale;
    }
}
