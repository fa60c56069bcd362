/*
 * Shows a "STAGE n" label for the current set. On Awake it moves onto the front canvas at x 2500
 * with scale 0.4, then slides to x 0 and plays the next-stage sound. It then waits, slides off to
 * x -2500 and destroys itself.
 */
using UnityEngine;
using Lean;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class SetAnnounce : Entity 
{
    Text text;
    
    public override void Awake()
    {
        base.Awake();
        
        
        
        text = gameObject.GetComponent<Text>();
        text.text = "STAGE  " + SaveData.instance.setnumber;
        
        
        transform.SetParent(Puzzle.instance.canvasFront.transform,true);
        Fensatia.SetLocalPosition(gameObject, new Vector3(2500,400,0));
        Fensatia.SetScale(gameObject, new Vector3(0.4f, 0.4f, 1));
        Go();
    }
    
    public void Go()
    {
        EPInterp interp = Fensatia.SingleComponent<EPInterp>(gameObject);
        
        float dur = 0.3f;
        interp.Set(new Vector3(0,400,0), 0.5f, Easing.Cubic.Out, false, dur);
        // SlideOut runs dur + 1.7 = 2.0 s after Go.
        Invoke("SlideOut", dur + 1.7f);
        
        EPAudio.instance.Play(EPAudio.instance.nextstage);
    }
    
    void SlideOut()
    {
        float dur = 0.3f;
        EPInterp interp = Fensatia.SingleComponent<EPInterp>(gameObject);
        interp.Set(new Vector3(-2500,400,0), dur, Easing.Cubic.In, false, 0);
        // Destroy is timed to match the 0.3 s passed to Set.
        Invoke("Done", dur);
    }
    void Done()
    {
        Destroy(gameObject);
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
    }
    
}
