using UnityEngine;

/// <summary>
/// Class represents a Generic PlayerPrefes to simplify
/// saving string, bool and other formats.
/// </summary>
public class PlayerPrefsX
{
	/// <summary>
	/// Sets a bool in PlayerPreferences.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="booleanValue">If set to <c>true</c> boolean value.</param>
	public static void SetBool(string name, bool booleanValue){
		// PlayerPrefs has no bool type, so the value is stored as int 1 or 0.
		PlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
	}

	/// <summary>
	/// Gets a bool from Player Preferences
	/// </summary>
	/// <returns><c>true</c>, if bool was gotten, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	public static bool GetBool(string name){
		// Any value other than 1 gives false, including a missing key, which reads as 0.
		return PlayerPrefs.GetInt (name) == 1 ? true : false;
	}
	/// <summary>
	/// Gets a bool from Player Preferences
	/// </summary>
	/// <returns><c>true</c>, if bool was gotten, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	public static bool GetBool(string name, bool defaultValue){
		// HasKey lets the caller's default apply to a missing key, which the one-argument overload
		// reports as false.
		if(PlayerPrefs.HasKey(name)){
			return GetBool(name);
		}
		
		return defaultValue;
	}

}
