using UnityEngine;

namespace Ricimi
{
    // This simple class opens a popup when the button holding it is clicked.
    public class PlayPopupOpener : PopupOpener
    {
        public int levelNumber;
        public bool locked;
        public int yourTime;
        public int topTime;
        public int avgTime;
        /// <summary>
        /// A locked level opens the locked prefab, which gets no level data. Only unlocked levels
        /// get a PlayPopup filled with times.
        /// </summary>
        public override void OpenPopup()
        {
            if(!this.locked)
            {
                GameObject popup = Instantiate(popupPrefab);
                popup.SetActive(true);
                // With worldPositionStays false, SetParent keeps this local scale of one, so the
                // popup takes the canvas scale.
                popup.transform.localScale = Vector3.one;

                // Parent the popup to the canvas object
                popup.transform.SetParent(m_canvas.transform, false);
                PlayPopup p = popup.GetComponent<PlayPopup>();
                p.Open();

                // Stars are not set here.
                p.SetLevelNumber(this.levelNumber,this.yourTime,this.topTime,this.avgTime);
            }
            else
            {
                GameObject popup = Instantiate(lockedPrefab);
                popup.SetActive(true);
                popup.transform.localScale = Vector3.one;

                // Parent the popup to the canvas object
                popup.transform.SetParent(m_canvas.transform, false);
                Popup p = popup.GetComponent<Popup>();
                p.Open();

            }
        }
    }
}
