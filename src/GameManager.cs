using UnityEngine;

/// <summary>
/// Lazily created plain singleton, not a MonoBehaviour, so its fields carry the car and track
/// selections between scenes.
/// </summary>
public class GameManager
{
    public int selectedTrack = 2;
    public int selectedCar = 1;

    private static GameManager instance;

    public AndroidJavaClass adTest;

    public Camera camera;

    public int mainMenuAdsCounter;
    public int finalSceneAdsCounter;
    public int SelSceneAdsCounter;
    public bool isNextLevelLoaded;

    public AndroidJavaObject _adTestObj;
    public AndroidJavaObject obj;

    public bool IsFirstTime; // is used to check first time for main menu banner
    public bool IsFirstTimeADMob; // is used to check first time for admob  SKIP
    public int chartboostCounter; // ignore for chord rater app 
    public bool isChartBoostEnable; // ignore

    public int score;

    private GameObject gameSound;
    public int addCounter; // ignore
    public AndroidJavaObject admobADObj;

    /// <summary>
    /// Private, so Instance is the only way to obtain the object.
    /// </summary>
    GameManager()
    {
       
        
    }

    public void loadADObj()
    {
        // AndroidJavaClass works only on an Android device.
        adTest = new AndroidJavaClass("com.telretro.chorddirttrackracing.AdsClass");
        _adTestObj = adTest.CallStatic<AndroidJavaObject>("instance");
        obj = adTest.GetStatic<AndroidJavaObject>("_instance");
    }

    public static GameManager Instance
    {
        get
        {
            if( instance == null )
            {
                instance = new GameManager();
            }
            return instance;
        }
    }
}
