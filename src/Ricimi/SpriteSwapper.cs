using UnityEngine;
using UnityEngine.UI;

namespace Ricimi
{
    // Switches the Image on this object between two sprites.
    public class SpriteSwapper : MonoBehaviour
    {
        public Sprite enabledSprite;
        public Sprite disabledSprite;

        public void SwapSprite()
        {
            Image image = GetComponent<Image>();
            image.sprite = image.sprite == enabledSprite ? disabledSprite : enabledSprite;
        }
    }
}
