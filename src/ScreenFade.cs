/*
 * Drives a full-screen tinted Image as one shared fade layer. The static helpers reach the single
 * instance through Instance, which loads the ScreenFade prefab under the puzzle's front canvas on
 * first use. They then switch it on and start a fade. Update advances t and eases the alpha in or
 * out, calls the finish callback once at the end, and hides the object after a fade-out.
 * CanTapScreen reports false only while a fade-out runs.
 */
using UnityEngine;
using Lean;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenFade : Entity 
{
    public static ScreenFade instance = null;
    
    private static Color color0 = new Color(87.0f/255.0f, 217.0f/255.0f, 228.0f/255.0f, 1.0f);
    
    Image image;
    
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
    
    /// <summary>
    /// The new object's own Awake assigns instance while Instantiate runs, and the returned value
    /// depends on that.
    /// </summary>
    public static ScreenFade Instance()
    {
        if(instance == null)
        {
            GameObject create = GameObject.Instantiate(Resources.Load("ScreenFade")) as GameObject;
            
            create.name = "ScreenFade";
            
            create.transform.SetParent(Puzzle.instance.canvasFront.transform, true);
            
            Image image = create.GetComponent<Image>();
            image.color = new Color(0,0,0,0);

        }
        return instance.GetComponent<ScreenFade>();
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
    
    /// <summary>
    /// 1 while fading in, -1 while fading out, 0 when idle. t runs from 0 to 1 in about 0.83 s at
    /// 1.2 per second.
    /// </summary>
    private int state = 0;
    float t = 0;
    
    public static ScreenFade FadeIn(OnFinish _onfinish = null)
    {
        ScreenFade fade = Instance();
        
        fade.gameObject.SetActive(true);
        
        fade.DoFadeIn(_onfinish);

        return fade;
    }
    
    public static ScreenFade FadeOut(OnFinish _onfinish = null)
    {
        ScreenFade fade = Instance();

        fade.gameObject.SetActive(true);
        
        fade.DoFadeOut(_onfinish);
        
        return fade;
    }
    
    /// <summary>
    /// Only rewinds t; state and colour are left alone, so a running fade restarts its curve.
    /// </summary>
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
            // Alpha follows a cubic ease-in of t in the fixed colour, so the overlay becomes
            // opaque slowly at first. At t >= 1 it is set fully opaque after the callback runs.
            t += Time.deltaTime * 1.2f;
            
            if(t >= 1)
            {
                state = 0;
                t = 1;
                
                if(onfinish != null)
                {
                    onfinish();
                }
                image.color = new Color(color0.r,color0.g,color0.b, 1);
                
            }
            else
            {
                float v = Easing.Cubic.In(t);
                
                
                image.color = new Color(color0.r,color0.g,color0.b, v);
            }
        }
        else if(state<0)
        {
            
            t += Time.deltaTime * 1.2f;
            
            if(t >= 1)
            {
                state = 0;
                t = 1;
                
                if(onfinish != null)
                {
                    onfinish();
                }
                image.color = new Color(color0.r,color0.g,color0.b, 0);
                
                
                // Deactivating stops further Update calls until FadeIn or FadeOut reactivates the
                // object.
                this.gameObject.SetActive(false);
            }
            else
            {
                
                
                float v = 1 - Easing.Cubic.In(t);
                
                image.color = new Color(color0.r,color0.g,color0.b, v);
            }
        }
        
        
    }
    
    // LateUpdate is called every frame, if the Behaviour is enabled.
    public override void LateUpdate ()
    {
        base.LateUpdate();
    }
}
