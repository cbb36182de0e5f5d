// Stand-in for PlayMaker's PlayMakerFSM (Hutong Games), which is not here.
// The state machine's graph is editor content and is not written: the component keeps
// the events it was sent, in order, so that the host and tests can see them.
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public readonly List<string> ReceivedEvents = new List<string>();

    /// <summary>
    /// This stub only records the event, unlike PlayMaker, whose FSM reacts to it.
    /// </summary>
    public void SendEvent(string eventName)
    {
        ReceivedEvents.Add(eventName);
    }
}
