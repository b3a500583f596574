using UnityEngine;

/// <summary>
/// Containes static constants to be used by the entire app
/// </summary>
public class AppConstants : MonoBehaviour {

	/// <summary>
	/// These product IDs double as PlayerPrefs unlock keys. Other scripts repeat the same literals,
	/// so a rename here must be matched there.
	/// </summary>
	public const string KEY="YOUR_GOOGLE_PLAY_LICENSE_KEY";
	public const string IS_FIRST_TIME = "isFirstTime";
	public const string RATING_DIALOG = "rating_dialog";
	public const string STORE_UNLOCK_CAR_1 = "tr_marshcar";
	public const string STORE_UNLOCK_CAR_2 = "tr_hummercar";
	public const string REMOVE_ADS = "unlock_remove_ads";
	// replace with your public licence key that's on the android dashboard under Services & APIs

	// Example product list to import from Google Play. These all match products in the dashboard.
	public static string[] productList = new string[] { REMOVE_ADS, STORE_UNLOCK_CAR_1, STORE_UNLOCK_CAR_2};
	
}
