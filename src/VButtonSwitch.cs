/*
 * Binds a Button to the one VPreferences flag that type selects. A click plays the click sound and
 * flips the flag, and the flag's value drives the sprite or tint. Subscriptions collect in dis,
 * which is created anew on enable and cleared on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class VButtonSwitch : MonoBehaviour
{
	public enum ButtonType
	{
        sound = 0, camera, vibro, light
    }

	public ButtonType type;

    public List<Sprite> spriteList;

    private Button btn;
    private CompositeDisposable dis;

    void OnEnable()
    {
    	dis = new CompositeDisposable();
        btn = GetComponent<Button>();

        if (type == ButtonType.sound)
        {
            rxBtn(VPreferences.soundEnabled);
        }
        else if (type == ButtonType.camera)
        {
            rxBtn(VPreferences.cameraEnabled);
        }
        else if (type == ButtonType.vibro)
        {
            rxBtn(VPreferences.vibrationEnabled);
        }
        else if (type == ButtonType.light)
        {
            rxBtn(VPreferences.lightEnabled);
        }
    }

    void rxBtn(BoolReactiveProperty typeEnable)
    {
        btn.OnClickAsObservable().Subscribe(_ =>
        {
            VSound.Click();
            typeEnable.Value = !typeEnable.Value;
        }).AddTo(dis);

        // Subscribing emits the current value at once, so the look is set on enable. True picks
        // sprite 1; with fewer than two sprites it shows full color, and false shows half grey.
        typeEnable.Subscribe(b =>
        {
            if (spriteList.Count > 1)
            {
                btn.image.sprite = spriteList[(b ? 1 : 0)];
            }
            else
            {
                btn.image.color = new Color((b ? 1f : 0.5f), (b ? 1f : 0.5f), (b ? 1f : 0.5f));
            }
        }).AddTo(dis);
    }

    void OnDisable()
    {
        dis.Clear();
    }
}
