/*
 * Holds global sound, vibration, camera and light flags, stored in PlayerPrefs as 1 or 0. The
 * static constructor loads each stored value when its saving chain subscribes, and every later
 * change is written back.
 */
using UnityEngine;
using UniRx;

public class VPreferences
{
    public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);
    public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);

    static VPreferences()
    {
        // DoOnSubscribe loads the stored value, defaulting to on, before the first emission, so
        // the first write stores the same value back.
        soundEnabled
        .DoOnSubscribe(() => soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0)
        .Select(b => b ? 1 : 0)
        .Subscribe(i => PlayerPrefs.SetInt("SoundEnabled", i));

        vibrationEnabled
        .DoOnSubscribe(() => vibrationEnabled.Value = PlayerPrefs.GetInt("VibrationEnabled", 1) > 0)
        .Select(b => b ? 1 : 0)
        .Subscribe(i => PlayerPrefs.SetInt("VibrationEnabled", i));

        cameraEnabled
        .DoOnSubscribe(() => cameraEnabled.Value = PlayerPrefs.GetInt("CameraEnabled", 0) > 0)
        .Select(b => b ? 1 : 0)
        .Subscribe(i => {
            PlayerPrefs.SetInt("CameraEnabled", i);
            // Camera and light exclude each other. Switching the camera on sets light to false,
            // and light's own handler then leaves the camera as it is.
            lightEnabled.Value = lightEnabled.Value & !cameraEnabled.Value;
        });

        lightEnabled
        .DoOnSubscribe(() => lightEnabled.Value = PlayerPrefs.GetInt("LightEnabled", 1) > 0)
        .Select(b => b ? 1 : 0)
        .Subscribe(i => {
            PlayerPrefs.SetInt("LightEnabled", i);
            cameraEnabled.Value = cameraEnabled.Value & !lightEnabled.Value;
        });
    }
}
