using UnityEngine;

namespace Ricimi
{
    // Opens a popup under the scene's canvas when the button holding it is clicked.
    public class PopupOpener : MonoBehaviour
    {
        public GameObject popupPrefab;
        public GameObject lockedPrefab;

        protected GameObject m_canvas;

        protected void Start()
        {
            m_canvas = GameObject.Find("Canvas");
        }

        public virtual void OpenPopup()
        {
            GameObject popup = Instantiate(popupPrefab);
            popup.SetActive(true);
            popup.transform.localScale = Vector3.one;
            popup.transform.SetParent(m_canvas.transform, false);
            popup.GetComponent<Popup>().Open();
        }
    }
}
