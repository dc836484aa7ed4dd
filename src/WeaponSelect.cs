using UnityEngine;

/// <summary>
/// The menu's weapon list and the weapon shown now.
/// </summary>
public class WeaponSelect : MonoBehaviour {
	[System.Serializable]
	public class WeaponSelectClass {
		public Sprite icon;
		public State weaponState;
	}

	public WeaponSelectClass[] weaponSelectClass;
	public int currentWeapon;

	public Sprite GetCurrentWeaponIcon() {
		return weaponSelectClass[currentWeapon].icon;
	}

	public State GetCurrentWeaponState() {
		return weaponSelectClass[currentWeapon].weaponState;
	}

	public void SetCurrentWeaponState(State state) {
		weaponSelectClass[currentWeapon].weaponState = state;
	}

	/// <summary>
	/// The index of the weapon with that icon, or -1.
	/// </summary>
	public int FindWeaponByIcon(Sprite icon) {
		for (int i = 0; i < weaponSelectClass.Length; i++) {
			if (weaponSelectClass[i].icon == icon) {
				return i;
			}
		}
		return -1;
	}
}
