/*
 * Base pickup box that the main character collects by touching it. On contact it runs BoxAction,
 * which plays the pickup sound and which subclasses extend with their own effect. It then hides
 * the box far away and starts a random respawn timer. When the timer ends, Update restores the
 * box's physics, position and rotation and restarts a scale curve that grows it past its original
 * size and back.
 */
using UnityEngine;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// GenericReinforcementBox.cs
	/// 
	/// This is the most generic class used for all reinforcement boxes
	/// </summary>
	public class GenericReinforcementBox : MonoBehaviour
	{		
		public float lifeForMainCharacter	=	100;
		public float timeToReappear			=	4;
		public AudioClip objectTakenSound;
		private float counterBeforeReappear = 0;
		private bool haveToReappear = false;		
		private Vector3 basePosition = Vector3.zero;
		private Vector3 baseScale = Vector3.one;
		private Quaternion baseRotation	=	Quaternion.identity;
		private GenericSplineFunction reappearSpline;
		
		protected GameObject audioSourcesContainer;
		protected GameObject audioGameObject;
		
		void Start()
		{
			basePosition 					= this.transform.position;
			this.baseScale					= this.transform.localScale;
			this.baseRotation				= this.transform.localRotation;
			
			reappearSpline					=	new GenericSplineFunction();
			// Scale path: 0.1 on every axis, then twice the start scale, then the start scale;
			// Update copies the current point into localScale every frame.
			reappearSpline.AddPoint(0.1f*Vector3.one, false);
			reappearSpline.AddPoint(2.0f*baseScale, false);
			reappearSpline.AddPoint(baseScale, true);
			reappearSpline.ForceEnd();
			
			//Audio container
			this.audioSourcesContainer		=	RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_AUDIO_SOURCES");
			if(!this.objectTakenSound)
			{
				Debug.Log("NOTE -> objectTakenSound is NULL, you have to add it");
			}
			this.audioGameObject	=	new GameObject("GenericReinforcementBoxAudioGameObject");
			this.audioGameObject.transform.parent	=	this.audioSourcesContainer.transform;
			AudioSource	myAudioSource		=	this.audioGameObject.AddComponent<AudioSource>();
			myAudioSource.clip		=	this.objectTakenSound;			
		}
		
		protected virtual void BoxAction()
		{
			this.audioGameObject.transform.position	=	this.transform.position;
			RALNEVAN.Basics.BasicFunctions.PlaySound(this.audioGameObject.GetComponent<AudioSource>(), this.audioGameObject.GetComponent<AudioSource>().clip, 0.4f);
		}

		void OnCollisionEnter(Collision c)
		{			
			// The main character is recognised only by the colliding object's name, checked
			// through GetIsMainCharacter.
			if(RALNEVAN.Basics.BasicFunctions.GetIsMainCharacter(c.collider.name))
			{	
				BoxAction();
				
				this.transform.position	=	9999*Vector3.one;				
				// Respawn delay is random between timeToReappear and 1.5 times it; with the
				// default 4 it is 4 to 6 seconds.
				counterBeforeReappear = Random.Range(this.timeToReappear, this.timeToReappear*1.5f);
				haveToReappear = true;
			}
		}
		
		void Update()
		{
			if(haveToReappear)
			{
				counterBeforeReappear -= Time.deltaTime;
				if(counterBeforeReappear <= 0)
				{
					haveToReappear = false;
					reappearSpline.Restart();
					
					// Velocities are cleared so the box does not carry any motion it had before it
					// was hidden.
					this.GetComponent<Rigidbody>().angularVelocity	=	Vector3.zero;
					this.GetComponent<Rigidbody>().velocity			=	Vector3.zero;
					this.transform.position			=	basePosition;
					this.transform.localRotation	=	baseRotation;
					
					counterBeforeReappear = 0;
				}
			}
			
			reappearSpline.UpdateUntilEnd(10000*Time.deltaTime);
			this.transform.localScale	=	reappearSpline.GetActualPoint();
		}
	}

}
