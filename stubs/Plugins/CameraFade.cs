// Stand-in for the CameraFade plug-in: a plain stand-in that draws no fade; it keeps the last fade
// asked for in State for the host's screen printout.
using System.Globalization;
using UnityEngine;

public static class CameraFade
{
    public static string State = "";

    public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay)
    {
        State = string.Format(CultureInfo.InvariantCulture, "fade {0} RGBA({1},{2},{3},{4}) {5}s after {6}s",
            isFadeIn ? "in" : "out", color.r, color.g, color.b, color.a, duration, delay);
    }
}
