/// <summary>
/// Static state that the race's scripts share with the pause/game-over dialog.
/// </summary>
public class JavaScriptMediator
{
	public static int gameScore;
	public static string gamestatus;
	public static bool pauseStatus;
	public static bool isPauseEnabled;
}
