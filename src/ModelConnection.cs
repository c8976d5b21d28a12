/*
 * Reports whether a network is reachable: carrier data or a local area network gives true, and
 * NotReachable or any other value gives false.
 */
using UnityEngine;

public class ModelConnection : MonoBehaviour {

	public bool IsNetworkAvailable () {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return false;
		} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			return true;
		} else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			return true;
		}
		return false;
	}
}
