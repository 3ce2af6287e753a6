/// <summary>
/// PlayerPrefs keys of the levels. Their values: 0 locked, 1 unlocked, 2 completed.
/// </summary>
public class SerializedGameData : SinglentonMonoBehaviour<SerializedGameData>
{
	public string GetParkourFormat(int id)
	{
		return "parkour_level_" + id;
	}

	public string GetKillerFormat(int id)
	{
		return "killer_level_" + id;
	}
}
