/*
 * Lets UI raycasts hit this Image only where its sprite pixel is not fully transparent, so clicks
 * on see-through areas pass to what lies beneath. The pointer's screen point is turned into a
 * position measured from the rect's bottom-left corner. That position is then mapped to a texel
 * inside the sprite's texture area, using nine-slice border rules for sliced images and plain
 * scaling for every other type. Start must run before any raycast so the Image is cached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter
{
    Image _image;
    Sprite _sprite;

    void Start()
    {
        _image = GetComponent<Image>();
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        _sprite = _image.sprite;
        RectTransform rt = (RectTransform)transform;
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localPos);
        // Shifts the pivot-relative local point to a bottom-left origin; with width 200 and pivot
        // x 0.5, a local x of -100 gives 0 and a local x of 50 gives 150.
        Vector2 delta = new Vector2(localPos.x + rt.pivot.x * rt.rect.width, localPos.y + rt.pivot.y * rt.rect.height);
        Rect spriteRect = _sprite.textureRect;
        Rect rect = rt.rect;
        int x = 0, y = 0;
        switch (_image.type)
        {
            // Borders keep their pixel size while the center stretches; with sprite x 10, width
            // 100, borders 20 and rect width 200, delta x 110 maps to floor(30 + 90/160*60) = 63,
            // and delta x 190 falls in the right border and maps to 100.
            case Image.Type.Sliced:
                var border = _sprite.border;
                if (delta.x < border.x)
                {
                    x = Mathf.FloorToInt(spriteRect.x + delta.x);
                }
                else if (delta.x > rect.width - border.z)
                {
                    x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - delta.x));
                }
                else
                {
                    x = Mathf.FloorToInt(spriteRect.x + border.x + ((delta.x - border.x) / (rect.width - border.x - border.z) * (spriteRect.width - border.x - border.z)));
                }
                if (delta.y < border.y)
                {
                    y = Mathf.FloorToInt(spriteRect.y + delta.y);
                }
                else if (delta.y > rect.height - border.w)
                {
                    y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - delta.y));
                }
                else
                {
                    y = Mathf.FloorToInt(spriteRect.y + border.y + ((delta.y - border.y) / (rect.height - border.y - border.w) * (spriteRect.height - border.y - border.w)));
                }
                break;
            default:
                // Scales proportionally; sprite x 10, width 100, rect width 200 and delta x 150
                // give floor(10 + 75) = 85.
                x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * delta.x / rect.width);
                y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * delta.y / rect.height);
                break;
        }
        try
        {
            Color color = _sprite.texture.GetPixel(x, y);
            return color.a > 0;
        }
        catch (UnityException e)
        {
            // GetPixel throws when the texture is not readable; the component then removes itself,
            // so later raycasts fall back to the Image's plain rectangle test.
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'\n" + e);
            Destroy(this);
            return false;
        }
    }
}
