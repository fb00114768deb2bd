/*
 * An asset bundling the sprites, font and colors for one look of the policy window.
 * PolicyWindow.Style applies it, and PolicyManager passes hypertextColor to the document loader
 * for link text.
 */
using UnityEngine;

namespace PolicyPopup
{
    public class PolicyViewStyle : ScriptableObject
    {
        public Sprite windowImageSprite;
        public Sprite loadingSprite;
        
        public Font textFont;
        public Color headerTextColor;
        public Color mainTextColor;
        public Color hypertextColor;

        public Sprite scrollbarBackSprite;
        public Sprite scrollbarHandleSprite;

        public Sprite agreeButtonSprite;
        public Sprite checkmarkSprite;
        public Color agreeTextColor;

        public Sprite okButtonSprite;
        public Color okTextColor;
    }
}
