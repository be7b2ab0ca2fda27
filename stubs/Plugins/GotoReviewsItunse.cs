// Stand-in for the plug-in that opens the app store's review page: a plain stand-in that opens
// nothing; it prints that the page was asked for.
using UnityEngine;

public static class GotoReviewsItunse
{
    public static void GoToReviewsItunse() { Debug.Log("Review page asked for"); }
}
