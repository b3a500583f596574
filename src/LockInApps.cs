/*
 * On first run only, when the first-time flag is missing or false, sets it and stores locked
 * defaults for both cars, ad removal and the rating counter.
 */
using UnityEngine;

public class LockInApps : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (!PlayerPrefsX.GetBool(AppConstants.IS_FIRST_TIME, false))
        {
            PlayerPrefsX.SetBool(AppConstants.IS_FIRST_TIME, true);
            PlayerPrefsX.SetBool("tr_marshcar", false);
            PlayerPrefsX.SetBool("tr_hummercar", false);
            PlayerPrefsX.SetBool("unlock_remove_ads", false);
            PlayerPrefs.SetInt(AppConstants.RATING_DIALOG, 0);
        }
    }   
}
