// Stands in for the publisher's ads and analytics SDK. It shows no ad and sends nothing: each
// call prints one line, but the availability check that the game polls every frame; an
// interstitial closes at once, and a rewarded video is always available and reports that it was
// watched to the end.
using System;

public static class DalmevanSauce
{
    public static void OnGameStarted()
    {
        Console.WriteLine("[ads] game started");
    }

    public static void OnGameFinished(int score)
    {
        Console.WriteLine("[ads] game finished: " + score);
    }

    public static void ShowInterstitial(Action onClosed)
    {
        Console.WriteLine("[ads] interstitial (none shown)");
        onClosed();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return true;
    }

    public static void ShowRewardedVideo(Action<bool> onFinished)
    {
        Console.WriteLine("[ads] rewarded video (none shown), watched to the end");
        onFinished(true);
    }

    public static void ShowCrossPromo(object placement, object parent)
    {
        Console.WriteLine("[ads] cross promo shown");
    }

    public static void HideCrossPromo()
    {
        Console.WriteLine("[ads] cross promo hidden");
    }

    public static void RestorePurchases()
    {
        Console.WriteLine("[ads] restore purchases: nothing to restore");
    }
}
