using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// AmmunitionBox.cs
	/// 
	/// This reinforcement box restores a 100% of the ammunition of your weapons. Once taking it, wait a few seconds for regeneration
	/// 
	/// </summary>
	public class AmmunitionBox : GenericReinforcementBox
	{
		/// <summary>
		/// Plays the pickup sound through the base class first, then refills every weapon if a main
		/// character exists.
		/// </summary>
		protected override void BoxAction ()
		{
			base.BoxAction ();
			
			if(MainCharacter.Singleton)
			{
				MainCharacter.Singleton.ReloadAllWeapons();
			}
		}
	}

}
