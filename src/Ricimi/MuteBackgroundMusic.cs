/*
 * Fades the BackgroundMusic object out on Awake and fades it back in when this object is
 * destroyed.
 */
using UnityEngine;

namespace Ricimi
{
    public class MuteBackgroundMusic : MonoBehaviour
    {
        private BackgroundMusic m_bgMusic;

        void Awake()
        {
            var bgMusic = GameObject.Find("BackgroundMusic");
            if (bgMusic != null)
            {
                m_bgMusic = bgMusic.GetComponent<BackgroundMusic>();
                // If either lookup fails, m_bgMusic stays null and OnDestroy does nothing.
                if (m_bgMusic != null)
                    m_bgMusic.FadeOut();
            }
        }

        void OnDestroy()
        {
            if (m_bgMusic != null)
                m_bgMusic.FadeIn();
        }
    }
}
