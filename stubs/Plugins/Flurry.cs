// Stand-in for the Flurry analytics plug-in (NerdFlurry): a plain stand-in that sends nothing; it
// prints each event with its parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NerdFlurry
{
    public void LogEvent(string eventId, Dictionary<string, string> parameters, bool timed)
    {
        string ps = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("Flurry event " + eventId + " {" + ps + "}");
    }

    public void EndSession() { Debug.Log("Flurry session ended"); }
}
