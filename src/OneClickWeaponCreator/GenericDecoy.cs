using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// GenericDecoy.cs
	/// 
	/// Decoys objects. These objects are usefull when the player wants to ear the attention of the enemies automatically converting
	/// the objects in explosions
	/// </summary>
	public class GenericDecoy: ExplosionableObject
	{
		/// <summary>
		/// Rate at which the decoy's life changes over time, in life units per second.
		/// </summary>
		public float lifeVariationSpeed = 2;
		public float life = 100;
		public float damageWhenExploding = 100;
		
		public float Influence = 30;
		
		#region FUNCTIONS_TO_OVERRIDE_AND_SHOULD_NOT_BE_CHANGED		
		protected bool isWorking = true;
		public static List<GenericDecoy> decoyList = new List<GenericDecoy>();
		/// <summary>
		/// Runs from ExplosionableObject.Start, so every decoy is in decoyList before its first
		/// Update.
		/// </summary>
		protected override void StartExtended()
		{
			decoyList.Add(this);
		}
		#endregion		
		
		
		
		#region FUNCTIONS_TO_OVERRIDE_AND_CAN_BE_OPTIONALLY_CHANGED		
		/// <summary>
		/// A decoy counts as working only while the component is enabled and isWorking is still
		/// set.
		/// </summary>
		public bool GetIsWorking()
		{
			return this.enabled && isWorking;
		}
		#endregion
		
		protected override void OnDestroy()
		{
			decoyList.Remove(this);
			base.OnDestroy();
		}
	}

}
