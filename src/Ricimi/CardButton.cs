/*
 * Keeps an on/off game-mode flag mirrored in PlayerPrefs as 1 or 0, and swaps the sprite once at
 * Start when the stored mode is off.
 */
using UnityEngine;

namespace Ricimi {
    public class CardButton : MonoBehaviour {
        SpriteSwapper m_spriteSwapper;
        bool m_on;

        void Start() {
            m_spriteSwapper = GetComponent<SpriteSwapper>();
            m_on = (PlayerPrefs.GetInt("solitaire.game_mode") == 1);
            if (!m_on) {
                m_spriteSwapper.SwapSprite();
            }
        }
        /// <summary>
        /// Saves the flipped flag but does not swap the sprite.
        /// </summary>
        public void Toggle() {
            m_on = !m_on;
            PlayerPrefs.SetInt("solitaire.game_mode", m_on ? 1 : 0);
        }

        public void ToggleSprite() {
            m_on = !m_on;
            m_spriteSwapper.SwapSprite();
        }
    }
}
