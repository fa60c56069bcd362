// Stand-in for the Spine runtime (spine-csharp and spine-unity): a skeleton read from Spine's JSON
// export (bones, and bone scale keys per animation), tracks with a time, and the pose at that time
// with scale keys interpolated in straight lines.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Spine
{
    public class Bone
    {
        public string name;
        public float ScaleX = 1, ScaleY = 1;
    }

    public class Animation
    {
        public string Name { get; internal set; }
        public float Duration { get; internal set; }
        internal readonly Dictionary<string, List<(float time, float x, float y)>> scaleKeys = new Dictionary<string, List<(float, float, float)>>();

        /// <summary>
        /// Only bone scale keys are applied, always in straight lines between keys; the Spine
        /// runtime also applies rotation, translation and other timelines and honours stepped and
        /// Bezier curves.
        /// </summary>
        internal void Apply(Skeleton skeleton, float time)
        {
            foreach (var pair in scaleKeys)
            {
                var bone = skeleton.FindBone(pair.Key);
                var keys = pair.Value;
                if (bone == null || keys.Count == 0) continue;
                int i = keys.FindIndex(k => k.time > time);
                if (i < 0) i = keys.Count;
                var key = keys[System.Math.Max(0, i - 1)];
                float x = key.x, y = key.y;
                if (i > 0 && i < keys.Count)
                {
                    var next = keys[i];
                    float t = (time - key.time) / (next.time - key.time);
                    x += (next.x - key.x) * t;
                    y += (next.y - key.y) * t;
                }
                bone.ScaleX = x;
                bone.ScaleY = y;
            }
        }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
        internal readonly List<string> boneNames = new List<string>();

        internal static SkeletonData FromJson(string json)
        {
            var root = JObject.Parse(json);
            var data = new SkeletonData();
            foreach (var bone in root["bones"] ?? new JArray()) data.boneNames.Add((string)bone["name"]);
            foreach (JProperty anim in root["animations"] ?? new JObject())
            {
                var a = new Animation { Name = anim.Name };
                foreach (JProperty bone in anim.Value["bones"] ?? new JObject())
                {
                    var keys = (bone.Value["scale"] ?? new JArray())
                        .Select(k => ((float?)k["time"] ?? 0, (float?)k["x"] ?? 1, (float?)k["y"] ?? 1)).ToList();
                    a.scaleKeys[bone.Name] = keys;
                    a.Duration = System.Math.Max(a.Duration, keys.Count > 0 ? keys.Max(k => k.Item1) : 0);
                }
                data.Animations.Add(a);
            }
            return data;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        readonly List<Bone> bones;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            bones = data.boneNames.Select(n => new Bone { name = n }).ToList();
        }

        public Bone FindBone(string boneName) => bones.FirstOrDefault(b => b.name == boneName);

        internal void SetToSetupPose()
        {
            foreach (var b in bones) b.ScaleX = b.ScaleY = 1;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop;
        public float TrackTime;
        public float TimeScale = 1;
        public float EventThreshold;
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data) => this.data = data;

        public void ClearTracks() => tracks.Clear();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            tracks[trackIndex] = new TrackEntry { Animation = data.Animations.First(a => a.Name == animationName), Loop = loop };

        public void Update(float delta)
        {
            foreach (var t in tracks.Values) t.TrackTime += delta * t.TimeScale;
        }

        public void Apply(Skeleton skeleton)
        {
            skeleton.SetToSetupPose();
            foreach (var t in tracks.OrderBy(p => p.Key).Select(p => p.Value))
            {
                float d = t.Animation.Duration;
                float time = t.Loop && d > 0 ? t.TrackTime % d : System.Math.Min(t.TrackTime, d);
                t.Animation.Apply(skeleton, time);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public TextAsset skeletonJSON;
        public Skeleton skeleton;
        public AnimationState state;

        void Awake()
        {
            var data = SkeletonData.FromJson(skeletonJSON.text);
            skeleton = new Skeleton(data);
            state = new AnimationState(data);
        }

        /// <summary>
        /// Advances the tracks by deltaTime and poses the skeleton at their times.
        /// </summary>
        public void Update(float deltaTime)
        {
            // No parameterless Update is declared, so the engine's per-frame messages never reach
            // this; spine-unity's SkeletonAnimation advances and poses itself every frame, while
            // here a caller has to call this with a delta.
            state.Update(deltaTime);
            state.Apply(skeleton);
        }
    }
}
