// Stands in for the Facebook plug-in's event manager (a MonoBehaviour in the "Prefabs/FacebookManager" prefab, tag "FacebookManager").
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static event Action loginSucceededEvent;
    public static event Action<string> loginFailedEvent;

    private static readonly Queue<Action> pending = new Queue<Action>();

    /// <summary>Answers arrive on a later frame, as the sign-in service's callbacks would.</summary>
    internal static void Post(Action answer)
    {
        pending.Enqueue(answer);
    }

    internal static void RaiseLoginSucceeded()
    {
        if (loginSucceededEvent != null)
            loginSucceededEvent();
    }

    internal static void RaiseLoginFailed(string error)
    {
        if (loginFailedEvent != null)
            loginFailedEvent(error);
    }

    public void Update()
    {
        for (int count = pending.Count; count > 0; count--)
            pending.Dequeue()();
    }
}
