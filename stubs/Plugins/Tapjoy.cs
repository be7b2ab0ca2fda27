// Stand-in for the Tapjoy plug-in (TapjoyPlugin): a plain billing stand-in. The tap-point balance starts
// at 0 and only a test sets it; spending more than the balance is refused. Display ad calls are recorded.
using UnityEngine;

public enum TapjoyDisplayAdSize { SIZE_320X50, SIZE_640X100, SIZE_768X90 }

public static class TapjoyPlugin
{
    public static int TapPoints;
    public static TapjoyDisplayAdSize DisplayAdSize;
    public static int DisplayAdX, DisplayAdY;

    public static void SetDisplayAdSize(TapjoyDisplayAdSize size)
    {
        DisplayAdSize = size;
        Debug.Log("Tapjoy: display ad size " + size);
    }

    public static void MoveDisplayAd(int x, int y)
    {
        DisplayAdX = x; DisplayAdY = y;
        Debug.Log("Tapjoy: display ad at (" + x + "," + y + ")");
    }

    public static void SpendTapPoints(int price)
    {
        if (TapPoints < price)
        {
            Debug.Log("Tapjoy: not enough tap points (balance " + TapPoints + ", price " + price + ")");
            return;
        }
        TapPoints -= price;
        Debug.Log("Tapjoy: spent " + price + " tap points (balance " + TapPoints + ")");
    }
}
