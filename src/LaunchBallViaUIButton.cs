/*
 * Forwards a UI button press to SegmentDestroyer's shoot process, but only when a SegmentDestroyer
 * instance exists.
 */
using UnityEngine;

public class LaunchBallViaUIButton : MonoBehaviour
{
	public void LaunchBallOnSegmentDestroyer(){
		if (SegmentDestroyer.Instance != null) {
			SegmentDestroyer.Instance.StartShootProcess();
		}
	}
}
