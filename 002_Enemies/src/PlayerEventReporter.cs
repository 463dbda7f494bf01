using System;
using System.Collections.Generic;

public class PlayerEventReporter
{
    // The Actions associated with any PlayerMessages instance.
    public Dictionary<PlayerMessages, Action> eventData;

    public PlayerEventReporter()
    {
        // Every enum value gets a key up front, so RegisterListener only ever combines delegates
        // and never adds a key.
        eventData = new Dictionary<PlayerMessages, Action>();

        Array messages = Enum.GetValues(typeof(PlayerMessages));
        for (int i = 0; i < messages.Length; i++)
        {
            eventData.Add((PlayerMessages)(Int32)messages.GetValue(i), null);
        }
    }

    /// <summary>
    /// Calls the chain of Actions associated with a given PlayerMessages.
    /// </summary>
    /// <param name="what">PlayerEvents.</param>
    public void FireEvent(PlayerMessages what)
    {
        Action evtAction;
        if (eventData.TryGetValue(what, out evtAction) &&
            evtAction != null)
        {
            // Listeners run in the order they registered. An exception stops the rest of the
            // chain.
            evtAction();
        }
    }

    /// <summary>
    /// Associates an Action with a given PlayerMessages so the Action may be
    /// called once FireEvent is called for that PlayerMessage.
    /// </summary>
    /// <param name="what">PlayerMessages.</param>
    /// <param name="listener">Action to call on the given PlayerMessages.</param>
    public void RegisterListener(PlayerMessages what, Action listener)
    {
        if (eventData.ContainsKey(what))
        {
            eventData[what] += listener;
        }
    }

    /// <summary>
    /// Disassociates an Action to a given PlayerMessages (whether or not an
    /// Action is already in the PlayerMessages list).
    /// </summary>
    /// <param name="what">PlayerMessages.</param>
    /// <param name="listener">Action to remove from the given PlayerMessages.</param>
    public void UnregisterListener(PlayerMessages what, Action listener)
    {
        if (eventData.ContainsKey(what))
        {
            // Removing a listener that was never added leaves the chain unchanged.
            eventData[what] -= listener;
        }
    }
}
