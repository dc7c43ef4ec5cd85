// Ad stand-in: there is no ad network here. It shows nothing, prints the placement asked for and
// keeps it in a list.
using System.Collections.Generic;
using UnityEngine;

public class allAds : MonoBehaviour {
	/// <summary>PlayerPrefs key of the remove-ads purchase.</summary>
	public const string UphillBuss_REMOVE_ADS = "REMOVE_ADS";
	public List<string> shown = new List<string>();

	public void showAllAds(string placement) {
		print("Ad asked for: " + placement);
		shown.Add(placement);
	}
}
