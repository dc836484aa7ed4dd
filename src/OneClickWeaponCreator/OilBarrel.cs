/*
 * A barrel that catches fire when hit and explodes once the fire has burned away its life. A
 * physics bullet in its trigger, or a nearby explosion, calls GetShooted, which takes 10 life and
 * lights the fire once the start-up cooldown has passed. Update then drains life at a random rate
 * and calls Explode when it reaches zero. Explode damages enemies and the player within 6 units,
 * alerts neighbours and throws the barrel upward, and a spent barrel is coloured black every
 * frame.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// OilBarrel.cs
	/// 
	/// Defines an oil barrel obstacle
	/// </summary>
	public class OilBarrel : ExplosionableObject
	{
		public static int MAX_OIL_BARREL_NUMBER = 1;

		public GameObject	fireParticle;
		
		GameObject fireParticleInstanciated;
		private	bool	onFire							=	false;
		
		private float counterBetweenExplosions			=	2;
		private bool	isWorking						=	true;
		private float	damageWhenExploding				=	100;
		
		private float life								=	100;
		private float lifeVariationSpeed				=	10;
		
		#region FUNCTIONS_TO_OVERRIDE_AND_SHOULD_NOT_BE_CHANGED		
		protected override void StartExtended()
		{			
			// Random.Range with ints excludes the upper bound, so the burn rate is 5 to 14 life
			// per second.
			this.lifeVariationSpeed	=	Random.Range(5, 15);
			
			// The fire effect is created once, hidden, and shown only while the barrel is burning.
			fireParticleInstanciated = Instantiate(fireParticle, transform.position, Quaternion.identity) as GameObject;
			fireParticleInstanciated.name	=	this.fireParticle.name;
			fireParticleInstanciated.transform.parent	=	this.particleContainer.transform;
			fireParticleInstanciated.gameObject.SetActive(false);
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
		
		void OnTriggerEnter(Collider col)
		{
			if(col.gameObject.GetComponent<GenericPhyBullet>())
			{
				GetShooted();
			}
		}
		
		void Explode()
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
						GenericEnemyBase.EnemyList[i].GetShooted(null, this.transform.position, this.transform.position, 40, this.damageWhenExploding, "OilBarrel -> Explode");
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
							damageToPlayer		=	5*Mathf.Pow(q, 3);
						}
						MainCharacter.Singleton.ReceiveAttack(damageToPlayer);
					}
				}
										
				// Cleared before neighbours are notified, so an explosion echoed back to this
				// barrel through GetShooted is ignored.
				this.isWorking	=	false;
				
				this.audioGameObject.transform.position	=	this.transform.position;
				RALNEVAN.Basics.BasicFunctions.PlaySound(this.audioGameObject.GetComponent<AudioSource>(), this.audioGameObject.GetComponent<AudioSource>().clip, 1.0f);
				
				CollideAllNearExplosionableObjects();
				
				//giving force to barreler
				this.GetComponent<Rigidbody>().velocity	=	13*this.transform.up;
			}
		}
		
		protected override void DoSomethingBecauseImNearToExplosion()
		{
			GetShooted();
		}
		
		public void GetShooted()
		{
			if(isWorking)
			{
				life	-=	10;
				
				if(!onFire)
				{
					// counterBetweenExplosions starts at 2, so hits in the first 2 seconds only
					// take life and do not light the fire.
					if(counterBetweenExplosions <= 0)
					{
						onFire = true;
						fireParticleInstanciated.gameObject.SetActive(true);
	
					}
				}
			}
		}
		
		void Update()
		{
			if(isWorking)
			{
				if(onFire)
				{
					
					// Burn time is life divided by rate: 100 life at 10 per second burns for 10
					// seconds, and each earlier hit takes 10 off, which is one second less at that
					// rate.
					life -= lifeVariationSpeed*Time.deltaTime;
					if(life <= 0)
					{
						onFire = false;
						life = 0;
						//particles off
						fireParticleInstanciated.gameObject.SetActive(false);
						//Explode
						Explode();
					}
					// The fire effect lives under the particle container rather than under the
					// barrel, so its position is copied each frame.
					fireParticleInstanciated.transform.position	=	this.transform.position;
				}
			}
			else
			{
				this.GetComponent<Renderer>().material.color	=	Color.black;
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
