/*
 * Static helpers for Unity code, in several groups: random picks and seeded number sequences built
 * on UnityEngine.Random, interpolation, spacing and rounding math, position and scale accessors
 * for GameObjects, list and array copy and shuffle helpers, and character-set helpers for strings.
 * Most random helpers go through RandomInt or RandomRange, so all of them draw from Unity's single
 * global random state. The two SeededRandomValues overloads reseed that state and leave it
 * reseeded from the clock. The position and scale accessors check for a RectTransform and use it
 * when present, falling back to the plain Transform. The only other shared state is the public
 * uniqueID counter.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Runtime.CompilerServices;
using Object = UnityEngine.Object;

public static class Fensatia
{

    public const float Epsilon = 0.0001f;
    /// <summary>
    /// Shared counter for getUniqueID; public, so any code can reset or change it.
    /// </summary>
    public static int uniqueID;
    public static int getUniqueID()
    {
        // Post-increment returns the value before adding one, so from the default of 0 the first
        // call yields 0, then 1, and so on.
        return uniqueID++;
    }

    /// <summary>
    /// Clamps to 0..1; NaN fails both comparisons and is returned unchanged.
    /// </summary>
    public static float Saturate(float t)
    {
        if (t > 1)
        {
            t = 1;
        }
        else if (t<0)
        {
            t = 0;
        }
        return t;
    }

    public static Vector3 DiffNoZ(Vector3 A, Vector3 B, bool normalized = false)
    {
        // The two-argument constructor leaves z at 0, so the Z difference is dropped before any
        // normalizing.
        Vector3 diff = new Vector3(A.x - B.x, A.y - B.y);
        if (normalized)
        {
            diff.Normalize();
        }
        return diff;
    }

    /// <summary>
    /// Shifts every child so the box around the RectTransform children's anchored positions is
    /// centred on the parent's origin. Children without a RectTransform are moved by the same
    /// offset but do not widen the box. With children at x = 10 and x = 30, center.x = -20, so they
    /// end up at -10 and 10. With no RectTransform children the sentinels cancel out, the offset is
    /// 0, and nothing moves.
    /// </summary>
    public static void CenterAllChildren(this GameObject obj)
    {
        Vector2 min = new Vector2(99999, 99999);
        Vector2 max = new Vector2(-99999, -99999);
        foreach(Transform child in obj.transform)
        {
            var crt = child.GetComponent<RectTransform>();
            if (crt == null)
            {
                continue;
            }
            min.x = Mathf.Min(crt.anchoredPosition.x, min.x);
            min.y = Mathf.Min(crt.anchoredPosition.y, min.y);
            max.x = Mathf.Max(crt.anchoredPosition.x, max.x);
            max.y = Mathf.Max(crt.anchoredPosition.y, max.y);
        }

        Vector3 center;
        center.x = -(max.x + min.x) * 0.5f;
        center.y = -(max.y + min.y) * 0.5f;
        center.z = 0;

        foreach(Transform child in obj.transform)
        {
            var crt = child.GetComponent<RectTransform>();
            if (crt != null)
            {
                crt.anchoredPosition += new Vector2(center.x, center.y);

            }
            else
            {
                child.transform.localPosition += center;
            }
        }
    }


    /// <summary>
    /// Rotates counterclockwise in the XY plane by ang radians and keeps z, so (1,0,z) rotated by
    /// π/2 gives (0,1,z).
    /// </summary>
    public static Vector3 RotatedDir(Vector3 dir, float ang)
    {
        var rx = dir.x * Mathf.Cos(ang) - dir.y * Mathf.Sin(ang);
        var ry = dir.x * Mathf.Sin(ang) + dir.y * Mathf.Cos(ang);
        return new Vector3(rx, ry, dir.z);
    }

    public static T MiddleElement<T>(this List<T> list)
    {
        // Integer division picks the upper middle for even counts (index 2 of 4); an empty list
        // throws.
        return list[list.Count / 2];
    }
    public static T RandomElement<T>(this List<T> list)
    {
        if (list!=null && list.Count > 0)
        {
            // RandomInt includes its max, so Count - 1 is the last valid index; a null or empty
            // list returns default(T).
            int index = Fensatia.RandomInt(0, list.Count - 1);
            return list[index];
        }
        return default(T);
    }
    public static T RandomElement<T>(this T[] arr)
    {
        if (arr != null && arr.Length > 0)
        {
            int index = Fensatia.RandomInt(0, arr.Length - 1);
            return arr[index];
        }
        return default(T);
    }
    public static T RandomEnumValue<T>()
    {
        System.Array values = System.Enum.GetValues(typeof(T));
        // Unity's integer Range excludes its max, so values.Length never overflows the array.
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }
    public static float RandomSign()
    {
        float xSign = 1;
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            xSign = -1f;
        }
        return xSign;
    }

    /// <summary>
    /// Unit vector at ang radians from the +X axis.
    /// </summary>
    public static Vector3 Dir(float ang)
    {
        return new Vector3(Mathf.Cos(ang), Mathf.Sin(ang),0);
    }

    /// <summary>
    /// Returns the same array for the same seed, with values from c0 to c1 inclusive. Afterwards
    /// the global Unity generator is reseeded from the clock's ticks, truncated to int. Any
    /// sequence the caller was relying on is lost, and later random calls no longer follow the
    /// seed.
    /// </summary>
    public static int[] SeededRandomValues(int count, int c0, int c1, int seed)
    {
        int[] values = new int[count];
        UnityEngine.Random.InitState(seed);
        for (int k=0;k<count;k++)
        {
            values[k] = UnityEngine.Random.Range(c0,c1+1);
        }
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        return values;
    }
    /// <summary>
    /// Float version of the seeded sequence: each value comes from Random.value, and the generator
    /// is reseeded from the clock afterwards in the same way.
    /// </summary>
    public static float[] SeededRandomValues(int count, int seed)
    {
        UnityEngine.Random.InitState(seed);
        float[] values = new float[count];
        for (int k = 0; k < count; k++)
        {
            values[k] = UnityEngine.Random.value;
        }
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        return values;
    }

    public static Vector3 RandomDirection(float mag)
    {
        float ang = RandomAngle();
        // Sine goes to x and cosine to y, so the angle is measured from +Y, unlike Dir; since the
        // angle is uniform, the spread of directions is the same.
        return new Vector3(Mathf.Sin(ang) * mag, Mathf.Cos(ang) * mag);
    }
    public static float RandomAngle()
    {
        // Upper bound is 2π, one full turn in radians.
        return Fensatia.RandomRange(0f, 6.2831855f);
    }
    public static float RandomRange(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static int RandomInt(int min, int max)
    {
        // Adds one because Unity's integer Range excludes its max; RandomInt(1, 3) can return 1, 2
        // or 3.
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// Splits n into hours, minutes and seconds: 3725 gives "1 hour 2 minutes 5 seconds". Each unit
    /// gets an "s" only when its count exceeds one, so zero counts read singular. Under a minute
    /// uses the fixed word "secs", for example "45 secs".
    /// </summary>
    public static string SecondsToSentence(int n)
    {
        var sec = n % 60;
        var min = (n / 60) % 60;
        var hours = n / 3600;

        string R;
        if (hours > 0)
        {
            string shours = "hour";
            if (hours > 1)
            {
                shours += "s";
            }
            string smins = "minute";
            if (min > 1)
            {
                smins += "s";
            }
            string ssecs = "second";
            if (sec > 1)
            {
                ssecs += "s";
            }
            //d hours, d mins, d secs
            R = string.Format("{0} {1} {2} {3} {4} {5}", hours, shours, min, smins, sec, ssecs);
            return R;
        }
        else if (min > 0)
        {
            string smins = "minute";
            if (min > 1)
            {
                smins += "s";
            }
            string ssecs = "second";
            if (sec > 1)
            {
                ssecs += "s";
            }
            R = string.Format("{0} {1} {2} {3}", min, smins, sec, ssecs);
            return R;
        }
        else
        {
            return sec + " secs";
        }
    }

    public static bool Chance(float x)
    {
        // x acts as a probability from 0 to 1; because y never exceeds 0.9999, any x of 0.9999 or
        // more always returns true.
        var y = UnityEngine.Random.Range(0f, .9999f);
        return y <= x;
    }
    public static float CalcT(float value, float a0, float a1, bool saturate = true)
    {
        // Inverse of lerp: value 15 between 10 and 20 gives 0.5. When a0 equals a1 the division
        // yields infinity or NaN; Saturate turns infinity into 0 or 1 but passes NaN through.
        var t = ((value - a0) / (a1 - a0));
        if (saturate)
        {
            t = Saturate(t);
        }
        return t;
    }
    public static int RoundTo5(int n)
    {
        // Mathf.Round sends exact halves to the even integer; for multiples of 5 from an int no
        // halves occur, so 12 gives 10 and 13 gives 15.
        return (5 * (int)Mathf.Round(n / 5f));
    }

    public static int RoundTo10(int n)
    {
        // Exact halves go to even: 15 gives 20 but 25 also gives 20.
        return (10 * (int)Mathf.Round(n / 10f));
    }

    public static int RoundToN(int N, int n)
    {
        // N is the value and n the step: RoundToN(37, 4) computes 9.25, rounds to 9 and returns
        // 36.
        return n * (int)Mathf.Round((float)N / (float)n);
    }

    public static int PercentFloored(float x)
    {
        // Converts a 0..1 fraction to a whole percent, rounding down: 0.256 gives 25.
        return Mathf.FloorToInt(x * 100f);
    }
    /// <summary>
    /// Percent chance that slides from perc0 at n = 0 to perc1 once n reaches nmax. With 10, 50, n
    /// = 5 and nmax = 10 the chance is 30 percent. When nmax is 0 or less, t stays 0 and perc0 is
    /// used.
    /// </summary>
    public static bool SlidPercent(float perc0, float perc1, int n, int nmax)
    {
        float t = 0;
        if (nmax > 0)
        {
            t = Fensatia.Saturate((float)n / (float)nmax);
        }
        return PercentChance(Mathf.Lerp(perc0, perc1, t));
    }
    public static bool PercentChance(float x)
    {
        // x is on a 0..100 scale; x of 0 or less never succeeds and above 100 always does.
        return x > RandomRange(0f, 100f);
    }

    public static GameObject CreateSpriteGameObject(Sprite sprite, GameObject parent = null)
    {
        var R = new GameObject();
        var rend = R.AddComponent<SpriteRenderer>();
        rend.sprite = sprite;
        if (parent != null)
        {
            // Setting transform.parent keeps the world position, so localPosition is zeroed next
            // to place the sprite on the parent's origin.
            R.transform.parent = parent.transform;
        }
        R.transform.localPosition = Vector3.zero;
        return R;
    }
    public static GameObject CreateSpriteGameObject(string asset, GameObject parent = null)
    {
        var R = new GameObject();
        // The path is relative to a Resources folder; if nothing loads as a Sprite, the renderer
        // is left with a null sprite.
        var sprite = (Resources.Load(asset, typeof(Sprite)) as Sprite);
        var rend = R.AddComponent<SpriteRenderer>();
        rend.sprite = sprite;
        if (parent != null)
        {
            R.transform.parent = parent.transform;
        }
        R.transform.localPosition = Vector3.zero;
        return R;
    }


    public static EPInterp InterpTo(this GameObject obj, Vector3 dest, Easing.Func easing, float dur, bool destroyAfter = false, float delay = 0)
    {
        // SingleComponent reuses an existing EPInterp, so repeated calls reconfigure one component
        // instead of adding another.
        var R = obj.SingleComponent<EPInterp>();
        R.Set(dest, dur, easing, destroyAfter, delay);
        return R;
    }
    public static Vector3 Position(this GameObject obj)
    {
        // RectTransform is a Transform, so both branches read the same world position.
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            return rect.position;
        }
        else
        {
            return obj.transform.position;
        }
    }
    public static void SetPosition(this GameObject obj, Vector3 pos)
    {
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.position = pos;
        }
        else
        {
            obj.transform.position = pos;
        }
    }
    public static Vector3 LocalPosition(this GameObject obj)
    {
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            // For UI objects this returns the anchored position, relative to the anchors rather
            // than the parent's pivot, with z set to 0.
            return rect.anchoredPosition;
        }
        else
        {
            return obj.transform.localPosition;
        }
    }
    public static void SetLocalPosition(this GameObject obj, Vector3 pos)
    {
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            // Assigning to the Vector2 anchoredPosition drops pos.z.
            rect.anchoredPosition = pos;
        }
        else
        {
            obj.transform.localPosition = pos;
        }
    }
    public static Vector3 Scale(this GameObject obj)
    {
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            return rect.localScale;
        }
        else
        {
            return obj.transform.localScale;
        }
    }
    public static void SetScale(this GameObject obj, Vector3 scale)
    {
        var rect = obj.GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.localScale = scale;
        }
        else
        {
            obj.transform.localScale = scale;
        }
    }

    public static void MoveTo(this RectTransform from, RectTransform to)
    {
        from.position = to.position;
    }

    /// <summary>
    /// Returns the anchoredPosition that would put from at to's world position. It works by moving
    /// from there temporarily, reading the anchored value in from's own parent and anchors, and
    /// then restoring the saved world position. The read must come before the restore.
    /// </summary>
    public static Vector2 AnchoredPosition(this RectTransform from, RectTransform to)
    {
        Vector3 wpos = from.position;
        from.position = to.position;

        var apos = from.anchoredPosition;

        from.position = wpos;

        return apos;
    }

    /// <summary>
    /// Returns n consecutive ints starting at n0, for example (3, 4) gives 3, 4, 5, 6; n of 0 or
    /// less gives an empty list.
    /// </summary>
    public static List<int> Enumerate(int n0, int n)
    {
        var R = new List<int>();
        for (int i=0; i < n; ++i)
        {
            R.Add(n0 + i);
        }
        return R;
    }
    public static List<T> ToList<T>(this T[] arr)
    {
        var R = new List<T>();
        foreach(var elem in arr)
        {
            R.Add(elem);
        }
        return R;
    }

    /// <summary>
    /// Takes N consecutive indexes from index, wrapping at maxElems, then shuffles them. Index 8, N
    /// 4 and maxElems 10 give 8, 9, 0, 1 in random order. N above maxElems repeats indexes, and a
    /// maxElems of 0 throws.
    /// </summary>
    public static List<int> RandomIndexes(int index, int N, int maxElems)
    {
        List<int> R = new List<int>();
        for (int i = 0; i < N; ++i)
        {
            var iElem = (index + i) % maxElems;
            R.Add(iElem);
        }
        return R.ShuffledCopy();
    }

    /// <summary>
    /// Transform.Find checks direct children first, then each child's subtree is searched in order.
    /// A direct child therefore wins over deeper matches, and null is returned when nothing
    /// matches.
    /// </summary>
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        var result = aParent.Find(aName);

        if (result != null)
            return result;

        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }

        return null;
        
    }

    /// <summary>
    /// Counts distinct UTF-16 code units with a 65536-entry table, one slot per char value; a
    /// surrogate pair counts as two units.
    /// </summary>
    public static int NumUniqueChars(this string s)
    {
        int[] charTable = new int[65536];

        for (int i = 0; i < 65536; i++)
        {
            charTable[i] = 0;
        }

        foreach(var c in s.ToCharArray())
        {
            charTable[c]++;
        }

        var r = 0;
        for (int i = 0; i < 65536; i++)
        {
            if (charTable[i] > 0)
            {
                r++;
            }
        }
        return r;
    }
    /// <summary>
    /// Keeps each character's first occurrence in order, so "banana" gives "ban".
    /// </summary>
    public static string UniqueChars(this string s)
    {
        string words = "";

        foreach(var chr in s.ToCharArray())
        {
            string w = chr + "";
            if (!words.Contains(w))
            {
                words += w;
            }
        }

        return words;

    }

    /// <summary>
    /// Gives the same result as UniqueChars, checking membership with IndexOf on a char.
    /// </summary>
    public static string RemoveDuplicateChars(this string key)
    {
        String result = "";
        // Traverse input string
        foreach(var c in key)
        {
            // Find current characer in result
            if (result.IndexOf(c) == -1)
               result += c;
        }
        return result;
    }

    public static bool IsLetter(this char c)
    {
        // Only ASCII A–Z and a–z count; accented and other non-Latin letters return false.
        return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
    }

    public static bool IsLetters(this string s)
    {
        // Null returns false, but an empty string passes the loop and returns true.
        if (s == null)
            return false;
        foreach (var c in s.ToCharArray())
        {
            if (!c.IsLetter())
                return false;
        }
        return true;
    }
    

    /// <summary>
    /// Element-by-element copy into a new array; reference-type elements are shared, not cloned.
    /// </summary>
    public static T[] Duplicate<T>(this T[] arr)
    {
        int N = arr.Length;
        var R = new T[N];
        for (int k=0;k<N;++k)
        {
            R[k] = arr[k];
        }
        return R;
    }

    public static List<T> DuplicateAsList<T>(this T[] arr)
    {
        int N = arr.Length;
        var R = new List<T>();
        for (int k = 0; k < N; ++k)
        {
            R.Add(arr[k]);
        }
        return R;
    }


    public static T PickRandom<T>(this List<T> objs, bool remove = true)
    {
        // An empty list makes RandomInt(0, -1) return 0, and indexing then throws. With remove
        // left true, the caller's list loses the picked item.
        var index = RandomInt(0, objs.Count - 1);
        var R = objs[index];
        if (remove)
        {
            objs.RemoveAt(index);
        }
        return R;
    }


    /// <summary>
    /// Maps from's position into to's parent space through screen space. The null camera arguments
    /// treat both rects as on a Screen Space Overlay canvas. Each pivot-derived offset is the
    /// rect's width and height times its pivot, plus its xMin and yMin. The result is to's
    /// anchoredPosition plus the local point minus to's offset.
    /// </summary>
    public static Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
    {
        Vector2 localPoint = Vector2.zero;
        Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
        Vector2 s = RectTransformUtility.WorldToScreenPoint(null, from.position);
        s += fromPivotDerivedOffset;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to, s, null, out localPoint);
        Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
        return to.anchoredPosition + localPoint - pivotDerivedOffset;
    }

    public static T AddUniqueComponent<T>(this GameObject obj) where T : Component
    {
        var existing = obj.GetComponent<T>();
        // Unity's bool conversion treats a destroyed component as missing. An existing live
        // component makes this return null, unlike SingleComponent, which returns it.
        if (existing)
            return null;
        return obj.AddComponent<T>();
    }

    public static T SingleComponent<T>(this GameObject obj) where T : Component
    {
        var existing = obj.GetComponent<T>();
        if (existing != null)
            return existing;
        return obj.AddComponent<T>();
    }
    


    public static void MoveTo(this GameObject obj, GameObject other, Vector3 offset = default(Vector3))
    {
        obj.transform.position = other.transform.position + offset;
    }
    public static float[] RandomDistribute(float x0,float x1,int n, float wide = 1f)
    {
        return null;
    }

    /// <summary>
    /// Spreads n values evenly from x0 to x1 inclusive; n of 0 gives an empty array.
    /// </summary>
    public static float[] Distribute(float x0, float x1, int n)
    {
        float[] R = new float[n];
        for (int p=0;p<n;p++)
        {
            // Both ends are included: Distribute(0, 10, 3) gives 0, 5, 10; a single point sits midway.
            float i = n > 1 ? p / (n - 1f) : 0.5f;
            R[p] = Mathf.Lerp(x0, x1, i);
        }
        return R;
    }

    public static float PointBasedLerp(float x0,float x1,int k,int N, Easing.Func curve)
    {
        if (curve == null)
        {
            curve = Easing.Linear;
        }
        // k from 0 to N-1 maps t onto 0..1 before the curve reshapes it; a single point sits at 0.5.
        // A null curve falls back to linear.
        var t = N > 1 ? (k) / (N - 1f) : 0.5f;
        var t_ = curve(t);
        return Mathf.Lerp(x0, x1, t_);

    }
    public static float DistributeSingle(float x0, float x1, int n, int ncount)
    {
        // One point of Distribute, computed alone: (0, 10, 1, 3) gives 5.
        float i = ncount > 1 ? n / (ncount - 1f) : 0.5f;
        return Mathf.Lerp(x0, x1, i);
    }

    /// <summary>
    /// Places n values gap apart, centred on center: centre 0, gap 2 and n = 3 give -2, 0, 2. n of
    /// 0 or less returns null.
    /// </summary>
    public static float[] CenterDistribute(float center,float gap,int n )
    {
        if (n <= 0) return null;
        float[] R = new float[n];
        if (n == 1)
        {
            R[0] = center;
        }
        else
        {
            var margin = (n - 1) * gap;
            var x0 = center - margin * 0.5f;
            var x1 = center + margin * 0.5f;

            for (int p = 0; p < n; p++)
            {
                float i = p / (n - 1f);
                R[p] = Mathf.Lerp(x0, x1, i);
            }
        }
        return R;
    }


    public static float Lerp(float a, float b, float t)
    {
        // Unclamped, unlike Mathf.Lerp: from 0 to 10 with t = 1.5 it gives 15.
        return a + (b - a) * t;
    }

    /// <summary>
    /// Rebuilds the color-over-lifetime gradient with every color key set to newColor. Key times
    /// and alpha keys are kept, so fades still play. The module is a struct view, and the color is
    /// written back through it.
    /// </summary>
    public static void ReplaceColorOverTime(this ParticleSystem peff,Color newColor)
    {
        var colmod = peff.colorOverLifetime;

        Gradient gr = new Gradient();

        var numColKeys = colmod.color.gradient.colorKeys.Length;
        GradientColorKey[] colArr = new GradientColorKey[numColKeys];
        for(int k=0;k<numColKeys;k++)
        {
            colArr[k] = new GradientColorKey(newColor, colmod.color.gradient.colorKeys[k].time);
        }
        gr.SetKeys(colArr, colmod.color.gradient.alphaKeys);
        colmod.color = gr;
    }

    /// <summary>
    /// Vector3 is a struct, so this and SetY and SetZ return changed copies and leave the original
    /// alone.
    /// </summary>
    public static Vector3 SetX(this Vector3 vec, float x)
    {
        return new Vector3(x, vec.y, vec.z);
    }
    public static Vector3 SetY(this Vector3 vec, float y)
    {
        return new Vector3(vec.x, y, vec.z);
    }
    public static Vector3 SetZ(this Vector3 vec, float z)
    {
        return new Vector3(vec.x, vec.y, z);
    }

    public static List<T> ShallowCopy<T>(this List<T> cont)
    {
        List<T> R = new List<T>();
        foreach(var v in cont)
        {
            R.Add(v);
        }
        return R;
    }
    public static List<T> ShuffledCopy<T>(this List<T> cont)
    {
        // Fisher–Yates shuffle on a copy; RandomInt(k, N - 1) includes k, so an element may stay
        // in place, and the input list is untouched.
        List<T> R = new List<T>(cont);
        int N = R.Count;
        for(int k=0;k<N;k++)
        {
            int r = RandomInt(k, N - 1);
            // swap k <=> r
            T tmp = R[r];
            R[r] = R[k];
            R[k] = tmp;
        }
        return R;
    }
    /// <summary>
    /// Collects the components that are not active and enabled, then removes them in a second loop,
    /// because removing inside the foreach would throw. Returns how many were removed; an empty
    /// list returns 0.
    /// </summary>
    public static int TrimInactiveGameObjects<T>(this List<T> list) where T : Behaviour
    {
        List<T> todest = null;
        foreach (var component in list)
        {
            if (todest == null)
                todest = new List<T>();
            if (!component.isActiveAndEnabled)
            todest.Add(component);           
        }
        if (todest!=null)
        {
            foreach(var component in todest)
            {
                list.Remove(component);
            }
            return todest.Count;
        }
        return 0;
    }

    /// <summary>
    /// Colors this object's SpriteRenderer and, when children is true, recurses with true into
    /// every descendant.
    /// </summary>
    public static void SetSpriteColor(this GameObject obj, Color color, bool children = true)
    {
        var rend = obj.GetComponent<SpriteRenderer>();
        if (rend != null)
        {
            rend.color = color;
        }
        if (children)
        {
            for (int i=0;i< obj.transform.childCount;++i)
            {
                var child = obj.transform.GetChild(i).gameObject;
                if (child != null)
                {
                    SetSpriteColor(child, color, true);
                }
            }
        }
    }
}
