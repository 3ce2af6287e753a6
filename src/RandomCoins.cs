using UnityEngine;
using UnityEngine.UI;

public class RandomCoins : MonoBehaviour
{
	public int minCoins;
	public int maxCoins;
	public Text coinsText;

	public void GetCoinsValue()
	{
		// The int range excludes its max, so +1 gives [minCoins, maxCoins].
		int coins = Random.Range(minCoins, maxCoins + 1);
		coinsText.text = "+" + coins;
		SinglentonMonoBehaviour<GameData>.instance.AddMoney(coins);
		CanvasManager.instance.inGameCanvas.UpdateMoneyText();
	}
}
