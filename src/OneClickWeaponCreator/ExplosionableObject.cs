/*
 * Base behaviour for objects that blow up and set off their neighbours. Every live instance is
 * kept in a shared static list from Start until OnDestroy. Start also creates an audio object
 * holding the explosion clip under the shared audio container, then calls the StartExtended hook.
 * A subclass that explodes calls CollideAllNearExplosionableObjects, which calls the
 * DoSomethingBecauseImNearToExplosion hook on every other listed object closer than 10 units.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;
using System.Collections.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// ExplosionableObject.cs
	/// 
	/// Parent class for our explosable objects
	/// </summary>
	public class ExplosionableObject : MonoBehaviour
	{	
		public GameObject	explosionParticle;
		public AudioClip	explosionSound;
		
		/// <summary>
		/// Shared by every subclass, so a mine, barrel or missile can trigger an object of any
		/// other kind.
		/// </summary>
		private static List<ExplosionableObject> explosionableObjectList = new List<ExplosionableObject>();
		protected GameObject particleContainer;
		protected GameObject audioSourcesContainer;
		protected GameObject audioGameObject;
		
		void Start()
		{
			explosionableObjectList.Add(this);
			
			particleContainer			=	RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_PARTICLES");
			audioSourcesContainer		=	RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_AUDIO_SOURCES");
			this.audioGameObject		=	new GameObject("MineAudioGameObject");
			this.audioGameObject.transform.parent	=	this.audioSourcesContainer.transform;
			AudioSource		myAudioSource		=	this.audioGameObject.AddComponent<AudioSource>();
			myAudioSource.clip		=	this.explosionSound;
		
			StartExtended();
		}

		protected void CollideAllNearExplosionableObjects()
		{
			for(int i = 0; i < ExplosionableObject.explosionableObjectList.Count; i++)
			{
				if(this != explosionableObjectList[i])
				{
					if(Vector3.Distance(this.transform.position, ExplosionableObject.explosionableObjectList[i].transform.position) < 10)
					{
						ExplosionableObject.explosionableObjectList[i].DoSomethingBecauseImNearToExplosion();
					}
				}
			}
		}

		#region FUNCTIONS_TO_OVERRIDE_AND_CAN_BE_OPTIONALLY_CHANGED		
		protected virtual void StartExtended()
		{
		}

		protected virtual void DoSomethingBecauseImNearToExplosion()
		{
		}
		#endregion
		
		protected virtual void OnDestroy()
		{
			explosionableObjectList.Remove(this);
		}
	}

}
