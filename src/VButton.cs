/*
 * Lets a UI image or button carry a numeric state that picks a sprite or a tint. A click plays the
 * sound listed for the current state, then either advances the state or announces the button on
 * the shared static onClick subject. Listeners filter that subject by nameObject and id. GetButton
 * looks up a button by the same pair and caches hits in listObject.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
#pragma warning disable 414

public class VButton : MonoBehaviour
{
    [Header("Настройки")]
    public string nameObject;
    public int id = 0;

    public bool isAutoChangeState;
    public IntReactiveProperty state;
    public List<string> soundNames;

    [Header("Ресурсы")]
    public List<Sprite> sprites;

    [HideInInspector] public Button btn;

    public static List<VButton> listObject = new List<VButton>();
    public static Subject<VButton> onClick = new Subject<VButton>();

    Color startColor;
    private Image m_image;
    /// <summary>
    /// Cached on first access, which also records the Image's starting color as the base for state
    /// tinting.
    /// </summary>
    public Image image
    {
        get
        {
            if (m_image == null)
            {
                m_image = GetComponent<Image>();
                if (m_image)
                {
                    startColor = m_image.color;
                }
            }
            return m_image;
        }
    }

    void OnEnable()
    {
        SetOnEnable();
    }

    public void SetOnEnable()
    {
        if (image == null)
        {
            btn = GetComponent<Button>();
        }

        // These subscriptions end on disable, so each enable wires them anew without duplicates.
        if (image != null)
        {
            state
            .TakeUntilDisable(gameObject)
            .Subscribe(x =>
            {
                if (sprites.Count > x)
                {
                    image.sprite = sprites[x];
                }
                else
                {
                    // Past the sprite list, dividing by 1/(1+x) multiplies each channel by 1+x:
                    // state 2 triples the base color. No tint is applied when a VUIAnimator is
                    // present.
                    float lum = 1f / (1f + x); // формулка классная
                    if (GetComponent<VUIAnimator>() == null)
                    {
                        image.color = new Color(startColor.r / lum, startColor.g / lum, startColor.b / lum);
                    }
                }
            });
            image.OnPointerClickAsObservable().TakeUntilDisable(gameObject)
            .Subscribe(_ =>
            {
                // A "-" entry mutes the click, an empty entry plays the default tap clip, and
                // states beyond the list play nothing.
                if (soundNames.Count > state.Value && soundNames[state.Value] != "-")
                {
                    VSound.Play(soundNames.Count > state.Value && soundNames[state.Value] != string.Empty ? soundNames[state.Value] : VSound.TAP_CLIP_NAME);
                }

                if (!isAutoChangeState)
                {
                    onClick.OnNext(this);
                }
                else
                {
                    NextState();
                }
            });
        }
        else
        {
            // The plain Button path always broadcasts and never advances the state itself.
            btn.OnPointerClickAsObservable().TakeUntilDisable(gameObject)
            .Subscribe(_ =>
            {
                if (soundNames.Count > state.Value && soundNames[state.Value] != "-")
                {
                    VSound.Play(soundNames.Count > state.Value && soundNames[state.Value] != string.Empty ? soundNames[state.Value] : VSound.TAP_CLIP_NAME);
                }

                onClick.OnNext(this);
            });
        }
    }

    public void NextState()
    {
        // The state wraps to 0 once the next one would reach the sprite count, but state 0 always
        // advances: with three sprites 0,1,2,0 and with one sprite 0,1,0.
        if (state.Value + 1 >= sprites.Count && state.Value != 0)
        {
            state.Value = 0;
        }
        else
        {
            state.Value++;
        }
    }

    public static VButton GetButton(string nameObject, int id = 0)
    {
        var button = listObject.FirstOrDefault(x => x.nameObject == nameObject && x.id == id);

        if (button == null)
        {
            // On a cache miss this searches every loaded VButton, inactive ones included. A hit is
            // cached; otherwise it logs an error and returns null.
            var buttons = Resources.FindObjectsOfTypeAll<VButton>();
            button = buttons.FirstOrDefault(x => x.nameObject == nameObject && x.id == id);
            if (button != null)
            {
                listObject.Add(button);
            }
            else
            {
                Debug.LogError("Кнопки с именем <b>" + nameObject + "</b> не существует");
            }
        }

        return button;
    }
}
