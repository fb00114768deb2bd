/*
 * Runs work on thread-pool tasks and reports how it ended through callbacks. Run executes one
 * action once and then calls exactly one of onComplete or onFail. With OnSceneLoading, Run also
 * ties a cancellation token to scene unloads for as long as the call lasts. Repeat runs an action
 * over and over with a delay between passes and has no way to stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

public static class AsyncUtility
{
    public enum AbortionCase
    {
        Never,
        OnSceneLoading
    }

    /// <summary>
    /// Runs specific action asyncronously with an abortion case.
    /// </summary>
    /// <param name="action">An action to run.</param>
    /// <param name="abortionCase">A case of an action abortion.</param>
    /// <param name="onComplete">Invokes on action end.</param>
    /// <param name="onFail">Invokes on action fail.</param>
    public async static void Run(
        Action action,
        AbortionCase abortionCase,
        Action onComplete,
        Action onFail)
    {
        CancellationTokenSource cancellation = new CancellationTokenSource();

        // Cancels the token on any scene unload. Task.Run only skips the action if the token is
        // cancelled before the action starts, and that case then counts as a failure.
        void OnActiveSceneChanged(Scene scene) => cancellation.Cancel();

        if (abortionCase == AbortionCase.OnSceneLoading)
            SceneManager.sceneUnloaded += OnActiveSceneChanged;

        // Any exception from the action, including a cancellation, is swallowed here and sends
        // control to onFail instead.
        var isFail = false;

        try
        {
            await Task.Run(action, cancellation.Token);
        }
        catch
        {
            isFail = true;
        }

        try
        {
            // Exceptions thrown by either callback are swallowed. The finally block always removes
            // the unload handler, so it never outlives this call.
            if (isFail) onFail?.Invoke();
            else onComplete?.Invoke();
        }
        catch { }
        finally
        {
            if (abortionCase == AbortionCase.OnSceneLoading)
                SceneManager.sceneUnloaded -= OnActiveSceneChanged;
        }
    }

    /// <summary>
    /// Repeats the action in background.
    /// </summary>
    /// <param name="asyncAction">An action to make asyncronous.</param>
    /// <param name="beforeWait">An action that invokes before the waiting action.</param>
    /// <param name="millisecondsWait">Time to wait in milliseconds.</param>
    public async static void Repeat(
        Action asyncAction,
        Action beforeWait,
        int millisecondsWait)
    {
        // The loop has no exit condition. Each pass waits for asyncAction, then runs beforeWait,
        // then waits millisecondsWait before starting again.
        while (true)
        {
            await Task.Run(asyncAction);
            beforeWait?.Invoke();
            await Task.Delay(millisecondsWait);
        }
    }
}
