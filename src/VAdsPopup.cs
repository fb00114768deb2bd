/*
 * Shows a modal offer that pauses the game, lets the player accept or decline, and reports
 * acceptance on the static eventOk stream. Init finds the scene's popup; init saves and zeroes
 * Time.timeScale, sets the message for the offer type and hides the popup once eventOk fires.
 * Hiding it by any route runs OnDisable, which restores the time scale. For purchase offers (type
 * 2) OK fires eventOk at once; for the others it first requests a rewarded ad and fires only when
 * the ad reports Finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Linq;

public class VAdsPopup : MonoBehaviour
{
    /// <summary>
    /// Static, so every subscriber in the game hears an accepted offer, not just this popup.
    /// </summary>
    public static Subject<bool> eventOk = new Subject<bool>();
    public bool isScene;
    ISubject<Ads.ShowResult> getResult = new Subject<Ads.ShowResult>();
    public Text messageText;
    [HideInInspector]
    public int typePopup;
    float tempTimeScale;
    /// <summary>
    /// Static and cleared on each init, so subscriptions from an earlier opening are disposed
    /// before new ones are added.
    /// </summary>
    public static CompositeDisposable disPopup = new CompositeDisposable();
    public static bool isOpen;

    public static class Type
    {
        public const int DefaultOffer = 0;
        public const int ForCoin = 1;
    }

    public static void Init(int num = 3, int reward = 0, int cost = 0, int coin = 0)
    {
        VAdsPopup[] AllObjects = Resources.FindObjectsOfTypeAll<VAdsPopup>();
        // FindObjectsOfTypeAll also returns prefab assets and inactive objects; requiring a scene
        // name keeps only instances in a loaded scene, inactive ones included.
        VAdsPopup ads = AllObjects.FirstOrDefault(x => x.gameObject.scene.name != null);
        if (ads != null)
        {
            ads.init(num, reward, cost, coin);
        }
        else
        {
            Debug.LogError("Не могу найти popup с рекламой");
        }
    }

    public void init(int num, int reward, int cost, int coin)
    {
        isOpen = true;
        // Kept so OnDisable can restore the speed the game had before opening.
        tempTimeScale = Time.timeScale;
        Time.timeScale = 0;
        disPopup.Clear();
        gameObject.SetActive(true);
        typePopup = num;
        eventOk
            .Subscribe(_ =>
            {
                gameObject.SetActive(false);
            })
            .AddTo(disPopup);
        var ruLang = Application.systemLanguage == SystemLanguage.Russian;
        // Types outside 0 to 3 leave the previous message text in place.
        if (num == 0)
        {
            messageText.text = ruLang ? "Посмотреть рекламу и получить <b>" + reward + "</b> монет?" : "View ads and get <b>" + reward + "</b> coins?";
        }
        // Shortfall example: cost 150 and coin 100 give "Not enough 50 coins".
        if (num == 1)
        {
            messageText.text = ruLang ? "Не хватает <b>" + (cost - coin) + "</b> монет.\nПосмотреть рекламу и получить <b>" + reward + "</b> монет?" : "Not enough <b>" + (cost - coin) + "</b> coins.\nView ads and get <b>" + reward + "</b> coins?";
        }
        if (num == 2)
        {
            messageText.text = ruLang ? "Купить выбранный элемент за <b>" + cost + "</b> монет?" : "Buy the selected item for <b>" + cost + "</b> coins?";
        }
        if (num == 3)
        {
            messageText.text = ruLang ? "Открыть новый элемент за просмотр рекламы?" : "Open new element for viewing ads?";
        }
    }

    void OnDisable()
    {
        isOpen = false;
        Time.timeScale = tempTimeScale;
        gameObject.SetActive(false);
    }

    public void BtnOk()
    {
        VSound.Click();
        if (typePopup == 2)
        {
            eventOk.OnNext(true);
            return;
        }
        // Subscribes before ShowRewarded because the Subject does not replay, so a result sent
        // during that call would otherwise be lost; Take(1) means only the first result counts,
        // and any result other than Finished leaves the popup open.
        getResult.Take(1).Where(x => x == Ads.ShowResult.Finished).Subscribe(_ => eventOk.OnNext(true)).AddTo(disPopup);
        AdmobController.Instance.ShowRewarded(getResult);
    }

    public void BtnNo()
    {
        VSound.Click();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a throwaway overlay canvas with a dark backdrop and a label, removed after 0.3 s of
    /// real time; ignoring the time scale matters because init sets it to zero.
    /// </summary>
    void ShowTest()
    {
        var cnvs = new GameObject();
        cnvs.AddComponent<Canvas>();
        cnvs.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

        var obj = new GameObject();
        obj.transform.SetParent(cnvs.transform);
        obj.AddComponent<Image>();
        obj.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        obj.GetComponent<RectTransform>().anchorMax = Vector2.one;
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<Image>().color = new Color(0, 0, 0, 0.9f);

        var obj2 = new GameObject();
        obj2.transform.SetParent(cnvs.transform);
        obj2.AddComponent<Text>();
        obj2.transform.localScale = Vector3.one;
        obj2.transform.localPosition = Vector3.zero;
        obj2.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        obj2.GetComponent<RectTransform>().anchorMax = Vector2.one;
        obj2.GetComponent<Text>().font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        obj2.GetComponent<Text>().text = "ADS SHOW";
        obj2.GetComponent<Text>().fontSize = 50;
        obj2.GetComponent<Text>().color = Color.green;
        obj2.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

        Observable
            .Timer(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(_ =>
            {
                Destroy(cnvs);
            });
    }

    void Update()
    {
        // Escape closes the popup like BtnNo, and OnDisable then restores the time scale.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }
}
