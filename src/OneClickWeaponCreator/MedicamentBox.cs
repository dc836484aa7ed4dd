using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// MedicamentBox.cs
	/// 
	/// This reinforcement box restores a 100% of the character life. Once taking it, wait a few seconds for regeneration
	/// </summary>
	public class MedicamentBox : GenericReinforcementBox
	{
		/// <summary>
		/// Overwritten on every pickup by the difficulty switch; the inspector value only survives
		/// if the mode matches none of the cases.
		/// </summary>
		public	float	lifeToRestore	=	100;
		
		protected override void BoxAction ()
		{
			base.BoxAction ();
			
			// Easy restores 100, medium 50 and hard 25 life.
			switch(GenericSceneConfiguration.DIFFICULTY_MODE)
			{
			case GenericSceneConfiguration.Difficulty.easy:
				this.lifeToRestore	=	100;
				break;
			
			case GenericSceneConfiguration.Difficulty.medium:
				this.lifeToRestore	=	50;
				break;
			
			case GenericSceneConfiguration.Difficulty.hard:
				this.lifeToRestore	=	25;
				break;
			}
			
			if(MainCharacter.Singleton)
			{
				MainCharacter.Singleton.AddLife(this.lifeToRestore);
			}
		}
	}

}
