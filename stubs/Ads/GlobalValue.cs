// Stand-in for the ad network's settings (not the ad SDK): 1 would offer rewarded videos; with no
// ad network none are offered.
public static class GlobalValue
{
    public static int VideoAppear = 0;
}
