/*
 * Drives an on-screen crosshair from a ray cast through the screen centre. Every half second the
 * ray is cast against everything, and a flag is set when any hit other than the main character's
 * own collider belongs to an enemy; the flag holds until the next cast. Each frame the flag can
 * make the character fire automatically. It also picks the crosshair's colour and target scale on
 * either a GUITexture or a UI Image.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;


namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// GenericCrosshair.cs
	/// 
	/// Crosshair controll, changing color and scale when enemies are shooted
	/// </summary>
	public class GenericCrosshair : MonoBehaviour
	{
		public	Color			daySceneColor			=	Color.white;
		public	Color			nightSceneColor			=	Color.black;
		public	Color			enemyDetectedColor		=	Color.yellow;
		public	float			enemyDetectedSCale		=	3.0f;
		public	float			normalScale				=	1.5f;
		
		/// <summary>
		/// Seconds until the next ray cast; starting at 0 makes the first Update cast at once.
		/// </summary>
		private	float	counterBetweenRays		=	0;
		private bool	enemyDetected			=	false;
		
		private	Vector3			baseScale				=	Vector3.zero;
		private float			scaleMultiplier			=	1.0f;
		
		void Start()
		{
			this.baseScale	=	this.transform.localScale;
		}

		void Update()
		{
			Camera	theCamera	=	Camera.main;
			if(WeAreTheMainCamera.RealCamera)
			{
				theCamera	=	WeAreTheMainCamera.RealCamera;	
			}
			if(!theCamera)
			{
				return;
			}
			if(!MainCharacter.Singleton)
			{
				return;
			}
			
			// Casting only when the counter runs out limits RaycastAll to one call per 0.5
			// seconds; the counter is decreased after this check, later in the same frame.
			if(counterBetweenRays <= 0)
			{
				counterBetweenRays	=	0.5f;
				enemyDetected		=	false;
				
				if(theCamera)
				{
					Vector2	position = new Vector2(0.5f*Screen.width, 0.5f*Screen.height);
					Ray ray = theCamera.ScreenPointToRay(position);
			        RaycastHit[] hits = Physics.RaycastAll(ray);				
					
					foreach(RaycastHit hit in hits)
					{
						if(MainCharacter.Singleton)	//main character not null
						{
							if(!hit.collider.Equals(MainCharacter.Singleton.CharacterRigidBodyCollider))	//main character different of pointer ray
							{
							
								if(BasicFunctions.GetParentGenericEnemyBase(hit.collider.transform))	//is enemy
								{
									enemyDetected	=	true;
								}
							}
						}
					}
				}
				else
				{
					Debug.Log("NOTE -> you don't have any camera in the scene, perhaps you forget to add a MainCharacter?");
				}
			}
			
			if(MainCharacter.Singleton.automaticShootOnEnemies)
			{
				if(enemyDetected)
				{
					// ForceShoot is called on every frame while the flag is set, not once per
					// cast.
					MainCharacter.Singleton.ForceShoot();
				}
			}
			counterBetweenRays	-=	Time.deltaTime;
			
			if(this.GetComponent<GUITexture>())
			{
				Color	desiredColor	=	this.GetComponent<GUITexture>().color;
			
				if(this.enemyDetected)
				{
					desiredColor		=	this.enemyDetectedColor;
					// Lerp with Time.deltaTime moves the multiplier a small fraction toward its
					// target each frame. For example, going from 1.5 toward 3.0 at 0.02 s per
					// frame, the first step gives 1.5 + 1.5*0.02 = 1.53, so the change eases out
					// over a few seconds.
					this.scaleMultiplier	=	Mathf.Lerp(this.scaleMultiplier, this.enemyDetectedSCale, Time.deltaTime);
				}
				else
				{
					if((GenericSceneConfiguration.Singleton) && (GenericSceneConfiguration.Singleton.NightScene))
					{
						desiredColor	=	nightSceneColor;
					}
					else
					{
						desiredColor	=	daySceneColor;
					}
					this.scaleMultiplier	=	Mathf.Lerp(this.scaleMultiplier, this.normalScale, Time.deltaTime);
				}
				this.GetComponent<GUITexture>().color	=	desiredColor;
				
				//Aspect ratio
				Vector3	desiredScale		=	this.baseScale;
				desiredScale.x				=	this.scaleMultiplier*this.baseScale.x;
				// Height is derived from the base width times the aspect-ratio value, so the base
				// height is not used in this branch.
				desiredScale.y				=	this.scaleMultiplier*this.baseScale.x*RALNEVAN.Basics.BasicFunctions.GetAspectRatio();
				this.transform.localScale	=	desiredScale;
			}
			else if(this.GetComponent<UnityEngine.UI.Image>())
			{
				Color	desiredColor	=	this.GetComponent<UnityEngine.UI.Image>().color;
			
				if(this.enemyDetected)
				{
					desiredColor		=	this.enemyDetectedColor;
					this.scaleMultiplier	=	Mathf.Lerp(this.scaleMultiplier, this.enemyDetectedSCale, Time.deltaTime);
				}
				else
				{
					if((GenericSceneConfiguration.Singleton) && (GenericSceneConfiguration.Singleton.NightScene))
					{
						desiredColor	=	nightSceneColor;
					}
					else
					{
						desiredColor	=	daySceneColor;
					}
					this.scaleMultiplier	=	Mathf.Lerp(this.scaleMultiplier, this.normalScale, Time.deltaTime);
				}
				this.GetComponent<UnityEngine.UI.Image>().color	=	desiredColor;
				
				//Aspect ratio
				Vector3	desiredScale		=	this.baseScale;
				desiredScale.x				=	this.scaleMultiplier*this.baseScale.x;
				// The UI Image branch scales both axes from their own base values, with no
				// aspect-ratio correction.
				desiredScale.y				=	this.scaleMultiplier*this.baseScale.y;
				this.transform.localScale	=	desiredScale;
			}
		}
	}
}
