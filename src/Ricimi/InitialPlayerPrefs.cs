/*
 * Sets the music and sound preferences to 1 in Awake, leaving any value already stored untouched.
 */
using UnityEngine;

namespace Ricimi
{
    public class InitialPlayerPrefs : MonoBehaviour
    {
        void Awake()
        {
            if (!PlayerPrefs.HasKey("music_on"))
                PlayerPrefs.SetInt("music_on", 1);

            if (!PlayerPrefs.HasKey("sound_on"))
                PlayerPrefs.SetInt("sound_on", 1);
        }
    }
}
