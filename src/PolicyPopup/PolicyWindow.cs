/*
 * Holds references to the parts of one policy or error window. One assignment applies a style to
 * all of them, and another shows or hides the content. Every part is null-checked, so a window
 * that lacks some parts can still use this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PolicyPopup
{
    public class PolicyWindow : MonoBehaviour
    {
        public Image windowImage;

        public Text headerText;
        public Text mainText;
        public HypertextContainer hrefContainer;
        public Image scrollbarBackImage;
        public Image scrollbarHandleImage;

        public Button agreeButton;
        public Image checkmarkImage;
        public Text agreeText; 
        
        public Button okButton;
        public Text okText;

        /// <summary>
        /// Write-only. Applies the style's font to every text and each part's own color or sprite,
        /// skipping parts that are missing.
        /// </summary>
        public PolicyViewStyle Style
        {
            set
            {
                if (windowImage != null)
                {
                    windowImage.sprite = value.windowImageSprite;
                }
    
                if (headerText != null)
                {
                    headerText.font = value.textFont;
                    headerText.color = value.headerTextColor;
                }
    
                if (mainText != null)
                {
                    mainText.font = value.textFont;
                    mainText.color = value.mainTextColor;
                }
                    
                if (agreeText != null)
                {
                    agreeText.font = value.textFont;
                    agreeText.color = value.agreeTextColor;
                }    
                
                if (okText != null)
                {
                    okText.font = value.textFont;
                    okText.color = value.okTextColor;
                }
    
                if (scrollbarBackImage != null)
                {
                    scrollbarBackImage.sprite = value.scrollbarBackSprite;
                }
    
                if (scrollbarHandleImage != null)
                {
                    scrollbarHandleImage.sprite = value.scrollbarHandleSprite;
                }
    
                if (agreeButton != null)
                {
                    // The first Image found on the button or its children, inactive ones included,
                    // gets the sprite.
                    agreeButton.GetComponentInChildren<Image>(true).sprite = value.agreeButtonSprite;
                }

                if (okButton != null)
                {
                    okButton.GetComponentInChildren<Image>(true).sprite = value.okButtonSprite;
                }

                // Uses Unity's implicit bool conversion, which, like the other checks, is false
                // for a missing or destroyed object.
                if (checkmarkImage)
                {
                    checkmarkImage.sprite = value.checkmarkSprite;
                }
            }
        }
        
        /// <summary>
        /// Write-only. Hides or shows the window's content while the window object and its
        /// background image stay visible; PolicyView uses this to show an empty frame during
        /// loading.
        /// </summary>
        public bool ContentEnabled
        {
            set
            {
                if (headerText != null)
                {
                    headerText.gameObject.SetActive(value);
                }
    
                if (mainText != null)
                {
                    mainText.gameObject.SetActive(value);
                }
                
                if (agreeText != null)
                {
                    agreeText.gameObject.SetActive(value);
                }
                
                if (okText != null)
                {
                    okText.gameObject.SetActive(value);
                }
    
                // The scrollbar handle image is not toggled by this setter.
                if (scrollbarBackImage != null)
                {
                    scrollbarBackImage.gameObject.SetActive(value);
                }
                
                if (agreeButton != null)
                {
                    agreeButton.gameObject.SetActive(value);
                }
                
                if (okButton != null)
                {
                    okButton.gameObject.SetActive(value);
                }
    
                if (checkmarkImage != null)
                {
                    checkmarkImage.gameObject.SetActive(value);
                }
            }
        }
    }
}
