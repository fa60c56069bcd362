/*
 * Opens the popup directly under the canvas without the base class's container, then passes the
 * configured star count to its PlayPopup component.
 */
using UnityEngine;

namespace Ricimi
{
    public class PlayPopupOpener : PopupOpener
    {
        public int starsObtained;

        public override Popup OpenPopup()
        {
            var popupInstance = Instantiate(popupPrefab) as GameObject;
            popupInstance.SetActive(true);
            // Zero scale matches the base opener, and passing false to SetParent keeps these local
            // values.
            popupInstance.transform.localScale = Vector3.zero;
            popupInstance.transform.SetParent(m_canvas.transform, false);

            // Initialize the popup according to the number of stars obtained
            var playPopup = popupInstance.GetComponent<PlayPopup>();
            playPopup.Open();
            playPopup.SetAchievedStars(starsObtained);

            return popupInstance.GetComponent<Popup>();
        }
    }
}
