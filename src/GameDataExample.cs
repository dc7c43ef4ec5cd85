/*
 * Stores and checks a persistent boost purchase flag in PlayerPrefs.
 */
using UnityEngine;

public class GameDataExample
{
    public static void EnableCoinsBoost() {
        PlayerPrefs.SetInt(allAds.UphillBuss_REMOVE_ADS, 1);
    }

    public static bool IsBoostPurchased {
        get {
            // Only the key's presence counts, so a stored 0 still reads as purchased.
            if(PlayerPrefs.HasKey(allAds.UphillBuss_REMOVE_ADS)) {
                return true;
            } else {
                return false;
            }
        }
    }
}
