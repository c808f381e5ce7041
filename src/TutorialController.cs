/// <summary>
/// While the tutorial runs, auto acceleration stays off.
/// </summary>
public class TutorialController
{
	public static bool tutorialOn = false;
}
