// Stands in for the device's vibration: it prints the feedback type; nothing vibrates.
using System;

public class MobileHapticManager
{
    public enum E_FeedBackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success
    }

    public static readonly MobileHapticManager Instance = new MobileHapticManager();

    public void Vibrate(E_FeedBackType type)
    {
        Console.WriteLine("[haptics] " + type);
    }
}
