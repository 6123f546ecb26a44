/// <summary>
/// The game's sound setting, stored under SoundEnabled; sound is on unless it is 0.
/// </summary>
public class SoundManager
{
	public static bool IsSoundEnabled()
	{
		return PreviewLabs.PlayerPrefs.GetInt("SoundEnabled", 1) != 0;
	}
}
