// Stand-in for the GUI pack's classes that its scripts in src/Ricimi call but that are not in the
// project: Popup, PlayPopup, Transition and BackgroundMusic.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ricimi
{
    /// <summary>
    /// A popup window; Open shows it at full size.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// The level's play popup; its children Star1 to Star3 show the stars achieved.
    /// </summary>
    public class PlayPopup : Popup
    {
        public void SetAchievedStars(int starsObtained)
        {
            for (int i = 1; i <= 3; i++)
                transform.Find("Star" + i)?.gameObject.SetActive(i <= starsObtained);
        }
    }

    /// <summary>
    /// Covers the screen with a colour that fades in over the duration, then loads the scene.
    /// </summary>
    public class Transition : MonoBehaviour
    {
        string scene;
        float duration;
        float elapsed;
        Image image;

        public static void LoadLevel(string level, float duration, Color color)
        {
            var go = new GameObject("Transition");
            var transition = go.AddComponent<Transition>();
            transition.scene = level;
            transition.duration = duration;
            transition.image = go.AddComponent<Image>();
            transition.image.color = new Color(color.r, color.g, color.b, 0);
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            var c = image.color;
            image.color = new Color(c.r, c.g, c.b, Mathf.Clamp(elapsed / duration, 0, 1));
            if (elapsed >= duration) SceneManager.LoadScene(scene);
        }
    }

    /// <summary>
    /// The scene's music on this object's AudioSource; fades out and in over a second.
    /// </summary>
    public class BackgroundMusic : MonoBehaviour
    {
        float target = 1;
        AudioSource source;

        void Awake() => source = GetComponent<AudioSource>();

        public void FadeOut() => target = 0;

        public void FadeIn() => target = 1;

        void Update()
        {
            float step = Time.deltaTime;
            source.volume = Mathf.Clamp(source.volume + Mathf.Clamp(target - source.volume, -step, step), 0, 1);
        }
    }
}
