// Replacement for the outside Messenger event hub: only the member the scripts call, Cleanup,
// which forgets every registered listener.
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
