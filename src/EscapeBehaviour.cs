/*
 * Routes the Escape key to a shared stack of components. Each component enabled with a reaction
 * other than None pushes itself. One press pops the latest entry and either quits the app or
 * raises its custom event. Any instance's Update records the key-up, and the first LateUpdate in
 * that frame handles it once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EscapeBehaviour : MonoBehaviour
{
    [System.Serializable]
    public enum EscapeReaction { None, Quit, Custom }

    [HideInInspector]
    public EscapeReaction escapeReaction;

    [HideInInspector]
    public UnityEvent escapeCustomEvent;

    private static Stack<EscapeBehaviour> _escapeStack;

    private static Stack<EscapeBehaviour> EscapeStack
    {
        get
        {
            if (_escapeStack == null)
            {
                _escapeStack = new Stack<EscapeBehaviour>();
            }

            return _escapeStack;
        }
    }

    private static void Handle()
    {
        if (EscapeStack.Count == 0)
        {
            return;
        }

        // Entries leave the stack only here. Enabling a component again pushes it again. Entries of
        // components destroyed or disabled since are dropped: the latest live one is handled.
        var eb = EscapeStack.Pop();
        while (!eb || !eb.isActiveAndEnabled)
        {
            if (EscapeStack.Count == 0)
            {
                return;
            }

            eb = EscapeStack.Pop();
        }
        switch (eb.escapeReaction)
        {
            case EscapeReaction.Quit:
                // Application.Quit has no effect in the editor.
                Application.Quit();
                break;

            case EscapeReaction.Custom:
                eb.escapeCustomEvent.Invoke();
                break;
        }
    }

    public void EscapeHandle()
    {
        Handle();
    }

    protected virtual void OnEnable()
    {
        if (escapeReaction != EscapeReaction.None)
        {
            EscapeStack.Push(this);
        }
    }

    /// <summary>
    /// One does not have to handle Esc in every derived Update
    /// </summary>

    private static bool escWasPressed;
    protected virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // The flag is static, so one press is seen by every instance.
            escWasPressed = true;
        }
    }

    protected virtual void LateUpdate()
    {
        if (escWasPressed)
        {
            // The flag is cleared before handling, so later LateUpdates in the same frame see
            // false and the press pops one entry only.
            escWasPressed = false;
            EscapeHandle();
        }
    }
}
