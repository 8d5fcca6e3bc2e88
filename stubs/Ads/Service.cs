// Stand-in for the game's bridge to its ad network (not the ad SDK): there is no ad network here,
// so a request is printed and nothing is shown or granted.
using UnityEngine;

public class Service : MonoBehaviour
{
    // True off the phone, where the ad SDK cannot be called.
    public static bool UnityEditor { get { return Application.platform != RuntimePlatform.Android; } }

    public void CallVideo(int placement)
    {
        Debug.Log("Service: rewarded video " + placement + " requested; no ad network, nothing granted");
    }
}
