using UnityEngine;

namespace Ricimi
{
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupContainer;
        public GameObject popupPrefab;

        protected Canvas m_canvas;

        /// <summary>
        /// Needs a scene object named "Canvas" with a Canvas component, and must run before
        /// OpenPopup.
        /// </summary>
        protected void Start()
        {
            m_canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        public virtual Popup OpenPopup()
        {
            // Each call makes a new container and overwrites the field; earlier containers stay on
            // the canvas.
            popupContainer = new GameObject();
            popupContainer.name = "PopupContainer";
            popupContainer.transform.SetParent(m_canvas.transform, false);
            popupContainer.transform.localPosition = new Vector3(20f, 200f, 0f);
            popupContainer.transform.localScale = new Vector3(1.3f, 1.3f, 0f);

            var popupInstance = Instantiate(popupPrefab) as GameObject;
            popupInstance.SetActive(true);
            popupInstance.transform.localScale = Vector3.zero;

            // Setting the parent after the instantiation is necessary to make the Horizontal/VerticalLayoutGroup components work
            // correctly if they are attached to this popup game object or to an eventual child of this popup game object.
            // Not doing so, would cause the layout not applied properly to this popup instance until the next layout event
            // is triggered (e.g. the device screen gets rotated, the number of children of the group is changed, etc.)
            popupInstance.transform.SetParent(popupContainer.transform, false);

            // Get the Popup component and open it
            var popup = popupInstance.GetComponent<Popup>();
            popup.Open();

            // UI draws in hierarchy order, so the last sibling renders above the other canvas
            // children.
            popupContainer.transform.SetAsLastSibling();

            return popupInstance.GetComponent<Popup>();
        }
    }
}
