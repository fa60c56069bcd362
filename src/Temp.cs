/*
 * Prints a fixed line on Start and another from Speak; Start skips its base call and Update is
 * empty.
 */
using UnityEngine;
using Lean;
using UnityEngine.SceneManagement;

using UnityEngine.UI;


public class Temp : Entity 
{
    public override void Start ()
    {
        print("hello");
    }
    
    // Update is called once per frame
    public override void Update ()
    {
    }
    
    public void Speak()
    {
        print("Speak!");
    }
}
