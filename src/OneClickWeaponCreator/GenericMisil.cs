/*
 * A missile that is thrown from a weapon's launch zone, stays armed for four seconds and explodes
 * once, on its first collision with anything but the shooter. ThrowMisil aims it, places it and
 * arms it by setting isWorking. OnCollisionEnter deals area damage to enemies and the player,
 * plays the explosion sound and sets off nearby explodable objects. Update disarms it after four
 * seconds and, while it is disarmed, parks it far below the scene. The same object can be thrown
 * again, because ThrowMisil resets the flag and both counters.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// GenericMisil.cs
	/// 
	/// Generic class to launch an armed misil
	/// </summary>
	public class GenericMisil : ExplosionableObject
	{
		public static int MAX_MISIL_NUMBER = 4;
		
		private float	counterBetweenExplosions		=	0;
		private float	counterBeforeBeDestroyed		=	0;
		/// <summary>
		/// False until ThrowMisil runs, so a missile that has not been thrown is parked by Update.
		/// </summary>
		private bool	isWorking;
		private MainCharacter	lastShooter;
		private GenericWeapon	linkedWeapon;
		private float	damageWhenExploding				=	100;
		#region FUNCTIONS_TO_OVERRIDE_AND_SHOULD_NOT_BE_CHANGED		
		protected override void StartExtended()
		{
		}

		private void SetDamageWhenExploding(float d)
		{
			this.damageWhenExploding	=	d;
		}
		#endregion		
		
		
		
		#region FUNCTIONS_TO_OVERRIDE_AND_CAN_BE_OPTIONALLY_CHANGED		
		public bool GetIsWorking()
		{
			return this.isWorking;
		}
		
		public void ThrowMisil(MainCharacter shooter, GenericWeapon linkedWeapon, Vector3 position, Quaternion rotation, Vector3 direction)
		{	
			//camera
			Camera	theCamera	=	Camera.main;
			if(WeAreTheMainCamera.RealCamera)
			{
				theCamera	=	WeAreTheMainCamera.RealCamera;	
			}
			if(!theCamera)
			{
				return;
			}
			
			this.linkedWeapon	=	linkedWeapon;
			this.lastShooter	=	shooter;
			
			// Default direction, kept when aiming in first person or when no ray hit qualifies.
			Vector3	shootForward	=	this.linkedWeapon.LaunchZone.transform.forward;
			if(shooter.ThirdPersonCameraEnabled)
			{
				Vector2 position2D = new Vector2(0.5f*Screen.width, 0.5f*Screen.height);
				Ray myRay = theCamera.ScreenPointToRay(position2D);
		        RaycastHit[] hits = Physics.RaycastAll(myRay);				
				
				// RaycastAll gives hits in no fixed order, so the aim uses the nearest hit that is
				// not the shooter.
				float nearestHitDistance = float.MaxValue;
				foreach(RaycastHit hit in hits)
				{
					if(!hit.collider.Equals(shooter.CharacterRigidBodyCollider) && hit.distance < nearestHitDistance)
					{
						nearestHitDistance = hit.distance;
						//calculamos hijo de puta con dispersion
						Vector3 dispersionPosition = (-this.linkedWeapon.Dispersion + 2*this.linkedWeapon.Dispersion*(Random.Range(0, 1000)/1000f))*Vector3.one;
						// Random.Range with ints returns 0 to 999, so the factor t runs from 0 to
						// 0.999 and the offset is -D + 2*D*t on all three axes at once. With
						// Dispersion 0.2 and t 0.75 the offset is (0.1, 0.1, 0.1).
						shootForward	=	(hit.point + dispersionPosition - this.linkedWeapon.LaunchZone.transform.position).normalized;
					}
				}
			}
			else if(!shooter.AimEnabled)
			{
				Vector2	position2D = new Vector2(0.5f*Screen.width, 0.5f*Screen.height);
		 		Ray	ray = theCamera.ScreenPointToRay(position2D);
		
				RaycastHit hit;
				// Physics.Raycast gives only the closest hit along the ray.
				if(Physics.Raycast(ray, out hit))
				{
					//calculamos hijo de puta con dispersion
					Vector3 dispersionPosition = (-this.linkedWeapon.Dispersion + 2*this.linkedWeapon.Dispersion*(Random.Range(0, 1000)/1000f))*Vector3.one;
					shootForward	=	(hit.point + dispersionPosition - this.linkedWeapon.LaunchZone.transform.position).normalized;
				}
			}
			
			// Launch speed is 30 units per second along the aim, starting from a point 0.5 units
			// ahead of the launch zone; both the Rigidbody and the transform are set to that
			// point.
			this.GetComponent<Rigidbody>().velocity			=	30*shootForward;
			this.GetComponent<Rigidbody>().angularVelocity	=	Vector3.zero;
			this.GetComponent<Rigidbody>().position			=	this.linkedWeapon.LaunchZone.position + 0.5f*shootForward;
			this.transform.position							=	this.linkedWeapon.LaunchZone.position + 0.5f*shootForward;
			this.transform.rotation							=	this.linkedWeapon.LaunchZone.rotation;
			
			this.isWorking					=	true;
			counterBetweenExplosions		=	0;
			counterBeforeBeDestroyed		=	0;
			
			// Collisions with every registered invisible wall are ignored, so the missile passes
			// through them.
			for(int i = 0; i < InvisibleWall.invisibleWallList.Count; i++)
			{
				RALNEVAN.Basics.BasicFunctions.IgnoreCollisions(this.GetComponent<Collider>(), InvisibleWall.invisibleWallList[i].GetComponent<Collider>());
			}
		}
		
		void OnCollisionEnter(Collision col)
		{
			if(this.isWorking)
			{
				//can explode with surounding collisions
				Collider	hitCollider	=	col.collider;
			
				bool	canDoDamage	=	true;
				
				if(this.lastShooter)
				{
					if(hitCollider.gameObject.Equals(this.lastShooter.gameObject))
					{
						canDoDamage	=	false;
					}
					if(hitCollider.Equals(this.lastShooter.CharacterRigidBodyCollider))
					{
						canDoDamage	=	false;
					}
				}
				
				if(canDoDamage)
				{
					// The 2-second counter blocks a second explosion, and isWorking is also
					// cleared below, so a missile explodes only once per throw.
					if(counterBetweenExplosions <= 0)
					{
						counterBetweenExplosions	=	2;
						
						//explosion effect
						if(this.explosionParticle)
						{
							GameObject	theExplosionParticle = Instantiate(this.explosionParticle, transform.position, Quaternion.identity) as GameObject;
							theExplosionParticle.transform.parent	=	this.particleContainer.transform;
						}
						else
						{
							Debug.Log("NOTE -> Explosions use Detonator Explosion Framework. It's free, you can download in the asset store in https://www.assetstore.unity3d.com/en/#!/content/1");
						}
						
						//quitar vida a enemigos
						for(int i = 0; i < GenericEnemyBase.EnemyList.Count; i++)
						{
							if(Vector3.Distance(GenericEnemyBase.EnemyList[i].transform.position, this.transform.position) < 6)
							{
								GenericEnemyBase.EnemyList[i].GetShooted(this.linkedWeapon, this.transform.position,  this.transform.position, 40, this.damageWhenExploding, "GenericMisil -> OnCollisionEnter");
							}
						}
						
						//le pegamos al personaje
						float	dist	=	Vector3.Distance(MainCharacter.Singleton.transform.position, this.transform.position);
						// Player damage inside 6 units is 5*(6/dist)^3: 5 at 6 units, 40 at 3 and
						// 1080 at 1. A distance of exactly 0 uses the fixed 100 instead of
						// dividing by zero.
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
						
						
						this.isWorking	=	false;
						
						this.audioGameObject.transform.position	=	this.transform.position;
						RALNEVAN.Basics.BasicFunctions.PlaySound(this.audioGameObject.GetComponent<AudioSource>(), this.audioGameObject.GetComponent<AudioSource>().clip, 1.0f);
						
						CollideAllNearExplosionableObjects();
					}
				}
			}
		}
		void LateUpdate()
		{
			if(this.isWorking)
			{
				// Keeps the nose pointing along the flight path while the missile is armed.
				this.transform.forward = this.GetComponent<Rigidbody>().velocity;
			}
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
			
			// Checked before the counter grows, so the missile disarms on the first frame after
			// four seconds have built up since the throw.
			if(this.counterBeforeBeDestroyed >= 4)
			{
				this.isWorking	=	false;
			}
			
			counterBeforeBeDestroyed	+=	Time.deltaTime;
		}
		#endregion
	}

}
