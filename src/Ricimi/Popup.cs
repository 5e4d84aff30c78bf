/*
 * Closes a popup by playing its Close animation when the Animator is in its Open state, then
 * destroys the popup half a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Ricimi
{
    public class Popup : MonoBehaviour
    {
        public void Open()
        {
        }

        public void Close()
        {
            Animator popupAnimator = GetComponent<Animator>();
            if (popupAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
                popupAnimator.Play("Close");

            StartCoroutine(RunPopupDestroy());
        }
        
        IEnumerator RunPopupDestroy()
        {
            // The delay gives the Close animation time to play before the object is removed.
            yield return new WaitForSeconds(0.5f);
            Destroy(this.gameObject);
        }
    }
}
