/*
 * Keeps a UI Text showing either a float value in a chosen format or a string value. Init
 * subscribes once per enable, guarded by inited, and OnDisable disposes the subscriptions and
 * clears the guard so the next enable subscribes again.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using DG.Tweening;

public class VTextValue : MonoBehaviour
{
    public string nameText;
    public FloatReactiveProperty value;
    public StringReactiveProperty valueString;
    public bool isOtherType;
    public enum FormatValue { i, f, s }
    public FormatValue format;
    UnityEngine.UI.Text text;
    CompositeDisposable dis;
    CompositeDisposable disAnima;
    bool inited;
    float timeTick = 0.05f;

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        if (inited) { return; }

        dis = new CompositeDisposable();
        disAnima = new CompositeDisposable();

        text = GetComponent<UnityEngine.UI.Text>();
        if (!isOtherType)
        {
            // Pairwise emits only from the second value onward; the property's initial emission
            // plus the forced notify below supply that second value, so the text updates at once.
            value
                .Pairwise()
                .Subscribe(x =>
                {
                    if (format == FormatValue.i)
                    {
                        // With 12.6, i gives "13", f gives "12.60" under invariant culture and s
                        // gives "12.6".
                        text.text = x.Current.ToString("0");
                    }
                    if (format == FormatValue.f)
                    {
                        text.text = x.Current.ToString("F");
                    }
                    if (format == FormatValue.s)
                    {
                        text.text = x.Current.ToString();
                    }
                })
                .AddTo(dis);
        }
        if (isOtherType)
        {
            valueString
                .Subscribe(x =>
                {
                    text.text = valueString.Value;
                })
                .AddTo(dis);
        }
        value.SetValueAndForceNotify(value.Value);
        inited = true;
    }

    void OnDisable()
    {
        dis.Clear();
        disAnima.Clear();
        inited = false;
    }

    public static VTextValue FindText(string nameText)
    {
        VTextValue[] All = Resources.FindObjectsOfTypeAll<VTextValue>();
        var found = All.FirstOrDefault(x => x.nameText == nameText);
        // Calling Init here lets a caller rely on the binding even before the object has been
        // enabled.
        found?.Init();
        return found;
    }
}
