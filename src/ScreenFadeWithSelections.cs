/*
 * Runs a single shared dimming layer. Instance creates it from a prefab under the front canvas.
 * FadeIn eases a black overlay up to alpha a0, and FadeOut eases it back to zero and then hides
 * it. AppendSelection lifts chosen objects onto the front canvas, makes them bob and adds them to
 * Puzzle.instance.allowedTouchObjects. Starting a fade-out calls ResetSelections, which puts each
 * object back under its recorded parent at its old sibling position and clears that set.
 * CanTapScreen is false only during a fade-out.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenFadeWithSelections : Entity
{
    public static ScreenFadeWithSelections instance = null;
    
    /// <summary>
    /// Peak overlay alpha; both fade directions scale the eased value by it, so the layer never
    /// becomes fully opaque.
    /// </summary>
    private static float a0 = 0.6f;
    private static Color color0 = new Color(0,0,0,1f);
    
    Image image;
    
    
    public class Obj
    {
        public GameObject obj;
        public GameObject parent;
        public int orderIndex;
    }
    
    public List<Obj> objs = new List<Obj>();
    
    
    
    public class Selection
    {
        public GameObject obj;
        public GameObject parent0;
        /// <summary>
        /// Parent and sibling index the object had just before AppendSelection moved it, used by
        /// ResetSelections to put it back.
        /// </summary>
        public int order0;
    }
    
    public List<Selection> selections = new List<Selection>();
    
    public override void Awake()
    {
        base.Awake();
        
        instance = this;
        
        image = gameObject.GetComponent<Image>();
    }
    
    
    public static bool CanTapScreen()
    {
        if(instance == null || !instance.gameObject.activeInHierarchy)
        {
            return true;
        }
        return instance.state >= 0;
    }
    
    public static ScreenFadeWithSelections Instance()
    {
        if(instance == null)
        {
            GameObject create = GameObject.Instantiate(Resources.Load("ScreenFadeWithSelections")) as GameObject;
            
            create.name = "ScreenFadeWithSelections";
            
            create.transform.SetParent(Puzzle.instance.canvasFront.transform, true);
            
            Image image = create.GetComponent<Image>();
            image.color = new Color(0,0,0,0);
            
        }
        return instance.GetComponent<ScreenFadeWithSelections>();
    }
    
    public static void BringToFront()
    {
        if(instance != null)
        {
            instance.transform.SetAsLastSibling();
        }
    }
    
    public delegate void OnFinish();
    
    OnFinish onfinish;
    
    private int state = 0;
    float t = 0;
    
    /// <summary>
    /// The object is reactivated before the fade starts, since a finished FadeOut deactivates it
    /// and Update would not run otherwise.
    /// </summary>
    public static ScreenFadeWithSelections FadeIn(OnFinish _onfinish = null)
    {
        ScreenFadeWithSelections fade = Instance();
        
        fade.gameObject.SetActive(true);
        
        fade.DoFadeIn(_onfinish);
        
        return fade;
    }
    
    public static ScreenFadeWithSelections FadeOut(OnFinish _onfinish = null)
    {
        ScreenFadeWithSelections fade = Instance();
        
        fade.gameObject.SetActive(true);
        
        fade.DoFadeOut(_onfinish);
        
        return fade;
    }
    
    public static void Disappear()
    {
        Instance().t = 0;
    }
    
    void DoFadeIn(OnFinish _onfinish = null)
    {
        onfinish = _onfinish;
        state = 1;
        t = 0;
    }
    
    void DoFadeOut(OnFinish _onfinish = null)
    {
        onfinish = _onfinish;
        state = -1;
        t = 0;
        
        
        ResetSelections();
    }
    
    /// <summary>
    /// obj must have a parent, because that parent is recorded. The move passes worldPositionStays
    /// false, so local transform values are kept under the new canvas. Each call sets amp and speed
    /// on the EPBobble returned by SingleComponent and adds obj to the touch set, creating the set
    /// on first use.
    /// </summary>
    public void AppendSelection(GameObject obj)
    {
        Selection sel = new Selection();
        sel.obj = obj;
        sel.order0 = obj.transform.GetSiblingIndex();
        sel.parent0 = obj.transform.parent.gameObject;
        
        sel.obj.transform.SetParent(Puzzle.instance.canvasFront.transform, false);
        
        selections.Add(sel);
        
        
        
        EPBobble bobble = Fensatia.SingleComponent<EPBobble>(sel.obj);
        bobble.amp = 3.2f;
        bobble.speed = 12;
        
        if(Puzzle.instance.allowedTouchObjects == null)
        {
            Puzzle.instance.allowedTouchObjects = new HashSet<GameObject>();
        }
        Puzzle.instance.allowedTouchObjects.Add(obj);
        
    }
    
    /// <summary>
    /// Every object is first reparented and stripped of EPBobble, which appends it at the end. Then
    /// indices are restored in reverse. Example: parent P,A,Q,B,R; A is taken at 1, leaving
    /// P,Q,B,R; B is taken at 2. Reparenting gives P,Q,R,A,B, moving B to 2 gives P,Q,B,R,A, and
    /// moving A to 1 gives P,A,Q,B,R.
    /// </summary>
    public void ResetSelections()
    {
        foreach(Selection sel in selections)
        {
            if(sel.obj != null)
            {
                sel.obj.transform.SetParent(sel.parent0.transform, false);
                EPBobble bob = sel.obj.GetComponent<EPBobble>();
                if(bob != null)
                {
                    GameObject.Destroy(bob);
                }
            }
        }

        // Each index was taken after the earlier selections had left, so the last one goes back
        // first.
        for(int i = selections.Count - 1; i >= 0; i--)
        {
            Selection sel = selections[i];
            if(sel.obj != null)
            {
                sel.obj.transform.SetSiblingIndex(sel.order0);
            }
        }
        
        selections = new List<Selection>();
        
        
        // Set to null rather than emptied; the next AppendSelection creates a new set.
        Puzzle.instance.allowedTouchObjects = null;
        
    }
    
    public override void OnDestroy()
    {
        Destroy(instance);
    }
    
    // Use this for initialization
    public override void Start ()
    {
        base.Start();
    }
    
    // Update is called once per frame
    public override void Update ()
    {
        base.Update();
        
        if(state>0)
        {
            // At 3.5 per second a fade completes in about 0.29 s.
            t += Time.deltaTime * 3.5f;
            t = Fensatia.Saturate(t);
            
            if(t >= 1)
            {
                state = 0;
                t = 1;
                
                if(onfinish != null)
                {
                    onfinish();
                }
                image.color = new Color(color0.r,color0.g,color0.b, a0);
                
            }
            else
            {
                float v = Easing.Cubic.In(t);
                
                float alpha = Mathf.Lerp(0,a0, v);
                
                image.color = new Color(color0.r,color0.g,color0.b, alpha);
            }
        }
        else if(state<0)
        {
            
            t += Time.deltaTime * 3.5f;
            t = Fensatia.Saturate(t);
            
            if(t >= 1)
            {
                state = 0;
                t = 1;
                
                if(onfinish != null)
                {
                    onfinish();
                }
                image.color = new Color(color0.r,color0.g,color0.b, 0);
                
                
                this.gameObject.SetActive(false);
            }
            else
            {
                
                
                // Fade-out mirrors the fade-in curve: at t 0.5 the cubic ease gives 0.125, so
                // alpha is 0.6 × 0.875 ≈ 0.53.
                float v = 1 - Easing.Cubic.In(t);
                
                float alpha = Mathf.Lerp(0,a0, v);
                
                image.color = new Color(color0.r,color0.g,color0.b, alpha);
            }
        }
        
        
    }
    
    // LateUpdate is called every frame, if the Behaviour is enabled.
    public override void LateUpdate ()
    {
        base.LateUpdate();
    }
}
