/*
 * Broadcasts a named event string to all subscribers of one shared static stream.
 */
using UnityEngine;
using UniRx;

public class VAnimatorEvent : MonoBehaviour
{
    public static Subject<string> eventAnima = new Subject<string>();
    public void SendEvent(string nameEvent)
    {
        eventAnima.OnNext(nameEvent);
    }
}
