/*
 * Shows an exception's type, source, message and stack trace in a UI panel. The panel is reached
 * through a scene lookup that is cached after it first succeeds. TryCatch runs an action and shows
 * the panel instead of letting the exception escape.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ErrorView : MonoBehaviour
{
    private static ErrorView _instance;
    public GameObject viewParent;

    public Text errorType;
    public Text errorSource;
    public Text errorMessage;
    public Text errorStackTrace;

    public static ErrorView Instance
    {
        get
        {
            // Searches the scene again whenever the cached reference is null or the object was
            // destroyed.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ErrorView>();
            }
            return _instance;
        }
    }

    public void Show(Exception exception)
    {
        errorType.text = exception.GetType().ToString();
        errorSource.text = exception.Source;
        errorMessage.text = exception.Message;
        errorStackTrace.text = exception.StackTrace;

        viewParent.SetActive(true);
    }

    public void Hide()
    {
        viewParent.SetActive(false);
    }

	 public void TryCatch(Action action)
    {
			try
			{
				action?.Invoke();
			}
			catch (Exception exception)
			{
				Show(exception);
			}
		}
}
