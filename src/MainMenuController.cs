using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's dialogs and money display.
/// </summary>
public class MainMenuController : MonoBehaviour {
	public GameObject dlgUnlockSlot;
	public GameObject dlgNoCoins;
	public Text priceSlotTxt;
	public Text moneyTxt;

	public void UpdateShowMoney() {
		moneyTxt.text = PlayerPrefs.GetInt("Coins", 100).ToString();
	}
}
