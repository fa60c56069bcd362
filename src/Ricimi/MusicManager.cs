/*
 * At Start, loads the stored music preference into the Slider on this GameObject and finds the
 * music button by its path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ricimi
{
    public class MusicManager : MonoBehaviour
    {
        private Slider m_musicSlider;
        private GameObject m_musicButton;

        private void Start()
        {
            m_musicSlider = GetComponent<Slider>();
            m_musicSlider.value = PlayerPrefs.GetInt("music_on");

            m_musicButton = GameObject.Find("MusicButton/Button");
        }

        public void SwitchMusic()
        {
        }
    }
}
