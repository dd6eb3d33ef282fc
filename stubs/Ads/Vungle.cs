// Stand-in for the Vungle ads SDK (no ad network here): no ad is ever available, so none is played and no reward is given.
public class Vungle
{
    public static bool isAdvertAvailable(string placementID)
    {
        return false;
    }

    public static void playAd(string placementID)
    {
    }
}
