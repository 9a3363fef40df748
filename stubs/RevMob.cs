// Stand-in for the RevMob ad SDK (the ad service is not here): it prints what it would do; no ads are fetched.
using System.Collections.Generic;
using UnityEngine;

public class RevMob {
	public enum Position { TOP }

	public static RevMob Start (Dictionary<string, string> appIds, string gameObjectName) {
		Debug.Log ("RevMob: session started for " + gameObjectName);
		return new RevMob ();
	}

	public RevMobBanner CreateBanner (Position position, int x, int y, int width, int height) {
		Debug.Log ("RevMob: banner at " + position + " " + x + "," + y + " " + width + "x" + height);
		return new RevMobBanner ();
	}
}

public class RevMobBanner {
	public void Show () {
		Debug.Log ("RevMob: banner shown (no ad is fetched)");
	}
}
