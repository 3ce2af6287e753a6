/*
 * Keeps the player's money in PlayerPrefs under "money", adding to it and formatting it with
 * space-separated thousands.
 */
using UnityEngine;

public class GameData : SinglentonMonoBehaviour<GameData>
{
	const string moneyKey = "money";

	public void AddMoney(int amount)
	{
		// A missing key counts as 0, and Save writes the value out right away.
		PlayerPrefs.SetInt(moneyKey, PlayerPrefs.GetInt(moneyKey, 0) + amount);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Thousands separated by spaces, e.g. 12500 gives "12 500".
	/// </summary>
	public string GetFormatedMoneyText()
	{
		return PlayerPrefs.GetInt(moneyKey, 0).ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
	}
}
