// Stand-in for the OneWay ads SDK (no ad network here): never ready, so no ad is shown and no reward is given.
public class OneWaySDK
{
    public static bool IsReady()
    {
        return false;
    }

    public static void show()
    {
    }
}
