/*
 * Drives menu weapon slots, each empty, locked or used, and shows each one with the add icon, the
 * lock icon or a weapon icon. Start resets the SelectedWeapon keys in PlayerPrefs, then
 * LoadSlotStates reads the stored states and draws them. Slot buttons place or free WeaponSelect's
 * current weapon or open the unlock dialog, and accepting that dialog spends Coins on the chosen
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSlot : MonoBehaviour {
	public Image[] weaponSlot;
	public Sprite addIcon;
	public Sprite lockIcon;
	public int[] pricesSlot;
	public State[] slotState = new State[6];
	private int currentSlot;
	private WeaponSelect weaponSelect;
	private MainMenuController menuCtrl;

	// Use this for initialization
	void Start() {
		weaponSelect = GetComponent<WeaponSelect>();
		menuCtrl = Object.FindObjectOfType<MainMenuController>();
		for (int i = 0; i < slotState.Length; i++) {
			PlayerPrefs.SetInt("SelectedWeapon" + i, -1);
		}
		LoadSlotStates();
	}

	void LoadSlotStates() {
		PlayerPrefs.SetInt("SelectedWeapon" + 0, 0);
		// When nothing is stored, slot 0 is used, slot 1 is empty and slots 2 and up are locked.
		slotState[0] = (State) PlayerPrefs.GetInt("Slot0", (int) State.used);
		slotState[1] = (State)PlayerPrefs.GetInt("Slot1", (int)State.empty);
		for (int i = 2; i < slotState.Length; i++) {
			slotState[i] = (State) PlayerPrefs.GetInt("Slot" + i, (int) State.locked);
		}
		for (int i = 0; i < slotState.Length; i++) {
			switch (slotState[i]) {
				case State.empty:
					weaponSlot[i].rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					weaponSlot[i].sprite = addIcon;
					break;
				case State.locked:
					weaponSlot[i].rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					weaponSlot[i].sprite = lockIcon;
					// A locked slot that follows another locked slot gets a disabled button. For
					// example, with slots 2 to 5 locked, only slot 2 can be clicked.
					if (slotState[i - 1] == State.locked) {
						weaponSlot[i].transform.parent.GetComponent<Button>().interactable = false;
					}
					break;
				case State.used:
					weaponSlot[i].rectTransform.localScale = new Vector3(1f, 1f, 1f);
					weaponSlot[i].sprite = weaponSelect.GetCurrentWeaponIcon();
					break;
			}
		}
	}

	public void OnBtnWeaponSlot(int num) {
		// OnBtnAcceptUnlockSlot reads currentSlot to know which slot the dialog is for.
		currentSlot = num;
		switch (slotState[currentSlot]) {
			case State.empty:
				// Only a weapon whose own state is empty can be placed, so one weapon cannot fill
				// two slots.
				if (weaponSelect.GetCurrentWeaponState() == State.empty) {
					weaponSelect.SetCurrentWeaponState(State.used);
					weaponSlot[currentSlot].rectTransform.localScale = new Vector3(1f, 1f, 1f);
					weaponSlot[currentSlot].sprite = weaponSelect.GetCurrentWeaponIcon();
					slotState[currentSlot] = State.used;
					PlayerPrefs.SetInt("SelectedWeapon" + currentSlot, weaponSelect.currentWeapon);
				}
				break;
			case State.locked:
				menuCtrl.dlgUnlockSlot.SetActive(true);
				menuCtrl.priceSlotTxt.text = pricesSlot[currentSlot] + " COINS";
				break;
			case State.used:
				// Frees the weapon whose icon this slot shows, so it can be placed again.
				weaponSelect.weaponSelectClass[weaponSelect.FindWeaponByIcon(weaponSlot[currentSlot].sprite)].weaponState = State.empty;
				weaponSlot[currentSlot].rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				weaponSlot[currentSlot].sprite = addIcon;
				slotState[currentSlot] = State.empty;
				PlayerPrefs.SetInt("SelectedWeapon" + currentSlot, -1);
				break;
		}
	}

	public void OnBtnAcceptUnlockSlot() {
		// Coins default to 100. For example, 100 coins and a price of 60 leave 40.
		int coins = PlayerPrefs.GetInt("Coins", 100);
		if (coins >= pricesSlot[currentSlot]) {
			coins -= pricesSlot[currentSlot];
			PlayerPrefs.SetInt("Coins", coins);
			menuCtrl.UpdateShowMoney();
			weaponSlot[currentSlot].rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			weaponSlot[currentSlot].sprite = addIcon;
			slotState[currentSlot] = State.empty;
			PlayerPrefs.SetInt("Slot" + currentSlot, (int) State.empty);
			// This makes the next slot the one that can be bought.
			if ((currentSlot + 1) < weaponSlot.Length) {
				weaponSlot[currentSlot + 1].transform.parent.GetComponent<Button>().interactable = true;
			}
		} else {
			menuCtrl.dlgNoCoins.SetActive(true);
		}
	}
}
