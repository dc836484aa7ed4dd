/*
 * A mine that explodes once: when a physics bullet enters its trigger, when anything collides with
 * it, or when another explodable object blows up within 10 units. Explode damages enemies and the
 * player within 6 units, plays the sound and passes the blast on to its neighbours. After that,
 * Update parks the mine far below the scene.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// Mine.cs
	/// 
	/// Defines a mine obstacle
	/// </summary>
	public class Mine : ExplosionableObject
	{
		public static int MAX_MINE_NUMBER = 1;
		
		/// <summary>
		/// Starts at 2 and counts down, so the mine cannot explode during its first 2 seconds.
		/// </summary>
		private float	counterBetweenExplosions		=	2;
		private bool	isWorking						=	true;
		private float	damageWhenExploding				=	100;
		
		#region FUNCTIONS_TO_OVERRIDE_AND_SHOULD_NOT_BE_CHANGED		
		protected override void StartExtended()
		{
		}
		void OnTriggerEnter(Collider col)
		{
			if(col.gameObject.GetComponent<GenericPhyBullet>())
			{
				Explode();
			}
		}

		private void SetDamageWhenExploding(float d)
		{
			this.damageWhenExploding	=	d;
		}
		#endregion		
		
		
		
		#region FUNCTIONS_TO_OVERRIDE_AND_CAN_BE_OPTIONALLY_CHANGED		
		public bool GetIsWorking()
		{
			return isWorking;
		}
		
		public void Explode()
		{
			if(isWorking && (counterBetweenExplosions <= 0))
			{
				counterBetweenExplosions	=	2;
				
				if(explosionParticle)
				{
					GameObject AnExplosion = Instantiate(explosionParticle, transform.position, Quaternion.identity) as GameObject;
					AnExplosion.transform.parent	=	this.particleContainer.transform;
				}
				else
				{
					Debug.Log("NOTE -> Explosions use Detonator Explosion Framework. It's free, you can download in the asset store in https://www.assetstore.unity3d.com/en/#!/content/1");
				}
				//destruimos enemigos cercanos
				for(int i = 0; i < GenericEnemyBase.EnemyList.Count; i++)
				{
					if(Vector3.Distance(GenericEnemyBase.EnemyList[i].transform.position, this.transform.position) < 6)
					{
						// No weapon is passed as the source of the damage.
						GenericEnemyBase.EnemyList[i].GetShooted(null, this.transform.position, this.transform.position, 40, this.damageWhenExploding, "Mine -> Explode");
					}
				}
				
				
				//le pegamos al personaje
				if(MainCharacter.Singleton)
				{
					float	dist	=	Vector3.Distance(MainCharacter.Singleton.transform.position, this.transform.position);
					if(dist < 6)
					{
						float	damageToPlayer	=	100;
						if(dist > 0)
						{
							float		q	=	6/dist;
							// Damage is 5*(6/dist)^3: 5 at 6 units, 40 at 3 and 135 at 2. A
							// distance of exactly 0 uses 100.
							damageToPlayer		=	5*Mathf.Pow(q, 3);
						}
						MainCharacter.Singleton.ReceiveAttack(damageToPlayer);
					}				
				}
				
				// Cleared before neighbours are notified, so when a nearby mine reacts and calls
				// back into Explode here, the call does nothing and the chain stops.
				this.isWorking	=	false;
				
				this.audioGameObject.transform.position	=	this.transform.position;
				RALNEVAN.Basics.BasicFunctions.PlaySound(this.audioGameObject.GetComponent<AudioSource>(), this.audioGameObject.GetComponent<AudioSource>().clip, 1.0f);
				
				CollideAllNearExplosionableObjects();				
			}
		}
		
		protected override void DoSomethingBecauseImNearToExplosion()
		{
			Explode();
		}
		
		void OnCollisionEnter(Collision col)
		{
			Explode();
		}
		
		void Update()
		{
			if(!isWorking)
			{
				this.transform.position	=	-99999*Vector3.up;
			}
			
			counterBetweenExplosions	-=	Time.deltaTime;
			if(counterBetweenExplosions <= 0)
			{
				counterBetweenExplosions	=	0;
			}
		}
		#endregion
	}

}
