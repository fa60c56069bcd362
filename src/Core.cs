using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Android;

/// <summary>
/// Empty scene entity; instance is never assigned here.
/// </summary>
public class Core : Entity {
    public static Core instance;

    // Use this for initialization
    public override void Start() {
        base.Start();
    }

    // Update is called once per frame
    public override void Update() {
        base.Update();
    }
}
