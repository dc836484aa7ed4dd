/*
 * Drives a player-controlled shooter character. Load runs once, guarded by needsToBeLoaded, and
 * does the setup: it finds named child objects, builds the tremor and recoil splines, creates the
 * weapons chosen in PlayerPrefs and fills pools of missiles, grenades and bullets. After that,
 * UpdateExtended runs input, aim, the weapon state machine, camera, lights, death and third-person
 * animation in a fixed order. UpdateWeaponStates moves each weapon family through leaving, taking,
 * guard and shoot states, builds a legacy Animation clip name and fires pooled projectiles that
 * use up the selected weapon's ammo. Most weapon queries index weaponList with selectedWeapon, so
 * CreateWeapons must have filled the list before any per-frame update. Bullet time rescales
 * Time.timeScale and fixedDeltaTime from a power pool that drains while active and refills after a
 * delay.
 */
using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Generic;
using RALNEVAN.SpecialInput;
using RALNEVAN.Basics;
using RALNEVAN.Characters.FirstPerson;

namespace RALNEVAN.OneClickWeaponCreator
{
	/// <summary>
	/// The per-frame work goes through the UpdateExtended override. Unity messages (Start,
	/// OnEnable, LateUpdate) handle setup, the re-enable flag and the spine pose.
	/// </summary>
	public class MainCharacter : GenericMainCharacter {

		/// <summary>
		/// Reassigned in Start, ChangeCharacter and every unpaused UpdateProtections, so with
		/// several instances it points at whichever one updated last.
		/// </summary>
		public static MainCharacter Singleton = null;	

		/// <summary>
		/// Read only by CheckSpineIK, where true leaves the spine unrotated.
		/// </summary>
		bool AIEnabled = false;

		// *** PUBLIC VARIABLES ***
		// RESTORED TO NORMAL STATE
		public float timeBeforeAutoReloadSceneOnDead = 4.0f;
		/// <summary>
		/// These movement and shooting switches are copied into the first-person controller on
		/// every UpdateInputVariables call, so changing them at runtime takes effect on the next
		/// frame.
		/// </summary>
		public bool enableManualJoystickToMoveCamera = true;
		public bool enableManualJoystickToMoveCharacter = true;
		public bool enableGyroscopeToMoveCamera = false;
		public bool automaticForwardMovement = false; 
		public bool automaticShootOnEnemies = false;
		public bool autoReloadSceneOnDead = false;

		/// <summary>
		/// HandleCursor reads this every unpaused frame: true shows and unlocks the cursor, false
		/// hides it and locks it.
		/// </summary>
		public bool cursorEnabledInEditorMode; 

		// *** PRIVATE VARIABLES ***
		// SYSTEM
		GameObject misilsContainer = null;
		/// <summary>
		/// Found by name in FindSomeImportantObjects. Its AudioSource plays hit and death sounds,
		/// its Camera field of view is driven by aiming, and its local pose is overwritten while
		/// dead.
		/// </summary>
		GameObject FirstPersonCamera = null;
		/// <summary>
		/// Offset each first-person frame by the tremor spline on top of
		/// PlayerContainerBasePosition.
		/// </summary>
		Transform PlayerContainer = null;
		/// <summary>
		/// Shifted by the selected weapon's aimOffset while aiming, and restored to
		/// PlayerAimOriginalLocalPosition otherwise.
		/// </summary>
		Transform PlayerAim = null;
		/// <summary>
		/// First-person weapon and arms model. Its local position comes from WeaponPosition plus
		/// recoil, and its rotation from sway or aim rotation.
		/// </summary>
		GameObject MainMesh = null;
		GameObject CharacterRigidBody = null;
		/// <summary>
		/// The three base vectors are captured once in FindSomeImportantObjects, and every
		/// per-frame offset is added to them rather than to the current pose, so offsets never
		/// accumulate.
		/// </summary>
		Vector3 PlayerContainerBasePosition = Vector3.zero;
		Vector3 cameraBasePosition =  Vector3.zero;
		Vector3 PlayerAimOriginalLocalPosition = Vector3.zero;
		/// <summary>
		/// Hit cooldown: ReceiveAttack sets it to 0.5 and ignores damage until UpdateTimers has
		/// counted it down to zero or below.
		/// </summary>
		float timerBetweenReceivedAttacks = 0.0f;
		/// <summary>
		/// Kept between 0 and 100 by AddLife and ReceiveAttack. SetLife writes it without clamping.
		/// </summary>
		float life = 100.0f;

		// CULLING PROTECTIONS
		int cullingProtectionCounter = 4;
	
		// DEAD
		bool deadState = false;
		/// <summary>
		/// Chosen as +1 or -1 with equal odds in GoToDeadState, so the death roll tips the camera
		/// to one side at random.
		/// </summary>
		int cameraRotationSign = 1;

			/// <summary>
			/// ReposionatePlayerToBase is ignored while this is at or above zero. UpdateTimers
			/// subtracts scaled delta time, so the starting 1.0 also blocks the first second.
			/// </summary>
			private float repositionatePlayerDisabledThisFrameCounter = 1.0f;
		
		// CAMERA ROTATION
		GenericSplineFunction cameraTremorSpline;
		/// <summary>
		/// Scales each tremor spline point. For example, the point (0,-1,-1) becomes a container
		/// offset of (0,-0.1,-0.1).
		/// </summary>
		float tremorMultiplier = 0.1f;
		/// <summary>
		/// UpdateDead clamps this between -1.61 and 0. It is applied to the camera only while dead.
		/// </summary>
		float cameraYOffset = 0.0f;// unidades en Y de movimiento de descenso de camara
		/// <summary>
		/// Death roll angle in degrees, clamped by UpdateDead between 0 and 80.
		/// </summary>
		float cameraRotation = 0.0f;


		// AIM
		public bool useNewAimSystem = false;
		/// <summary>
		/// Toggled by the Aim button in HandleWeaponAim. When true, HandleMainMeshMovement uses the
		/// weapon's aim rotation instead of sway.
		/// </summary>
		bool aimEnabled = false;
		/// <summary>
		/// Field of view the camera climbs back to when not aiming. The zoomed value comes from the
		/// weapon's aimFOV.
		/// </summary>
		public float defaultFov = 40.0f;
		/// <summary>
		/// ANDed into every aim toggle; false keeps aim off and skips all field-of-view and
		/// aim-offset handling.
		/// </summary>
		bool AIM_ALLOWED = true;
		/// <summary>
		/// Debounce for the Aim button: after a toggle, further toggles wait 0.5 seconds.
		/// </summary>
		float timeBetweenAims = 0.0f;
		/// <summary>
		/// Set to 0.5 on a weapon change. While it is positive, HandleMainMeshMovement keeps the
		/// mesh at its base rotation.
		/// </summary>
		float timeBeforeChangeAim = 0.0f;
		/// <summary>
		/// Field-of-view change in degrees per second. For example, going from 40 to a weapon
		/// aimFOV of 20 takes 0.1 seconds.
		/// </summary>
		float aimSpeed = 200.0f;
		/// <summary>
		/// Looked up on the camera by the component type name "DepthOfField". It is enabled while
		/// aiming and disabled otherwise, if present.
		/// </summary>
		MonoBehaviour depthOfFieldScatter;

		// MAIN MESH ANIMATION BY KEY ENTERING
		Quaternion mainMeshBaseRotation = Quaternion.identity;
		/// <summary>
		/// mainMeshActualRotation eases toward mainMeshTargetRotation, which input sets to ±5 (y)
		/// or ±1 (x) and which itself decays toward zero each frame.
		/// </summary>
		Vector3 mainMeshActualRotation = Vector3.zero;
		Vector3 mainMeshTargetRotation = Vector3.zero;

		// LIGHTS
		public bool weapongLightShadowsEnabled = false;
		/// <summary>
		/// Scales the light's intensity as read at load. For example, a base of 2 with a multiplier
		/// of 1.5 gives 3.
		/// </summary>
		public float weaponLightIntensityMultiplier = 1.0f;
		/// <summary>
		/// Reparented to the selected weapon's launch zone every frame, so the flash follows
		/// whichever weapon is out.
		/// </summary>
		Light WeapongLight = null;
		/// <summary>
		/// Seconds the weapon light stays on. Shots set it through ShowLight, and UpdateLights
		/// counts it down to zero.
		/// </summary>
		float lightShowingCounter = 0f;
		float baseWeapongLightIntensity = 1.0f;

		// SOUND A PROTECTIONS
		public AudioClip sound_weDead;
		/// <summary>
		/// ReceiveAttack plays one entry picked at random on each accepted hit. An empty list plays
		/// nothing.
		/// </summary>
		public List<AudioClip> HitReceivedSoundList = new List<AudioClip>();
		/// <summary>
		/// Seconds spent off the ground. UpdateProtections resets it on landing, after applying
		/// fatal damage if it exceeded timeNotGroundedBeforeDie.
		/// </summary>
		float notGroundedCounter = 0.0f;
		float timeNotGroundedBeforeDie = 2.0f;

	   // A CONTROLAR... PERO QUE NO SE SI DEBERIAN ESTAR
		bool haveToGoToGuardState = false;
		/// <summary>
		/// Set by OnEnable and cleared by the next UpdateWeaponStates call, which plays the
		/// Weapon_All clip for that frame.
		/// </summary>
		bool justEnabled = false;

		/// <summary>
		/// One-shot trigger from ForceShoot, read and cleared at the start of the next
		/// UpdateWeaponStates call.
		/// </summary>
		bool forceShootThisFrame = false;

		// SPINE
		public Transform MainSpine;
		/// <summary>
		/// Degrees added to the spine pitch in CheckSpineIK: forward for the default or backward
		/// case, running for runs, lateral for strafes.
		/// </summary>
		public float spineFixForForward = 0.0f;
		public float spineFixForRunning = 0.0f;
		public float spineFixForLateral = 0.0f;
		Quaternion MainSpineOriginalRotation;

        // THIRD PERSON CAMERA
		Transform ThirdPersonCharacter = null;
		/// <summary>
		/// Its Renderer visibility feeds HandleCulling.
		/// </summary>
		Transform ThirdPersonCharacterModel = null;	
		Animator thirdPersonAnimator;		// our animator component
		/// <summary>
		/// Weapon family part of the first-person clip name (Rifle, Machinegun or Bazooka).
		/// EnableOrDisableRenderers also uses it to choose the first-person weapon base.
		/// </summary>
		string actualAnimationName = RIFLE_NAME;
		/// <summary>
		/// Either the Guard or the Shoot suffix, appended after the family name to form the clip
		/// name.
		/// </summary>
		string actionSufix = GUARD_ANIMATION_SUFIX;
		/// <summary>
		/// When true, HandleAnimations calls Play on the lower layer every frame instead of
		/// cross-fading only on a state change.
		/// </summary>
		bool alwaysPlayAnimations = false;
		/// <summary>
		/// These one-shot flags let the upper layer show an attack or hit. HandleAnimations clears
		/// them once the upper state passes 99% of its length.
		/// </summary>
		bool doingAnAttack = false;
		bool receivingShoot = false;
		/// <summary>
		/// Chooses Attack_1, Attack_2 or Attack_3 in HandleAnimations. Other values leave the upper
		/// animation unchanged.
		/// </summary>
		int strikeAnimationIndex = 0;
		/// <summary>
		/// These strings are Animator state names played on the third-person model's layers.
		/// </summary>
		string ANIMATION_ATTACK_1 = "Attack_1";
		string ANIMATION_ATTACK_2 = "Attack_2";
		string ANIMATION_ATTACK_3 = "Attack_3";
		string ANIMATION_RECEIVING_HIT = "ReceiveHit";
		string ANIMATION_IDLE_NORMAL = "IdleNormal";
		string ANIMATION_WALKING_FORWARD_NORMAL = "WalkForwardNormal";
		string ANIMATION_WALKING_BACKWARD_NORMAL = "WalkBackwardNormal";
		string ANIMATION_WALKING_LEFT_NORMAL = "WalkStrafeLeft";
		string ANIMATION_WALKING_RIGHT_NORMAL = "WalkStrafeRight";
		string ANIMATION_RUNNING_FORWARD_NORMAL = "RunForwardNormal";
		string ANIMATION_PISTOL_ARMED = "PistolArmed";
		string ANIMATION_RIFLE_ARMED = "RifleArmed";
		string ANIMATION_BAZOOKA_ARMED = "BazookaArmed";
		string ANIMATION_FALLING = "Falling";
		/// <summary>
		/// Gates HandleCulling; while false the animator culling mode is left as it is.
		/// </summary>
		bool actorAlwaysVissibleRenderer = false;
		/// <summary>
		/// Both layer names are reset to idle and recomputed every frame in UpdateThirdPersonCamera
		/// before HandleAnimations applies them.
		/// </summary>
		string downPartAnimationName;
		string upPartAnimationName;
		
		// WEAPONS
		public List<GenericWeapon> weaponsAllList = new List<GenericWeapon>();
		/// <summary>
		/// When weaponsAllList is not empty, CreateWeapons discards this list and rebuilds it from
		/// PlayerPrefs.
		/// </summary>
		public List<GenericWeapon> weaponPrefabList = new List<GenericWeapon>();	
		/// <summary>
		/// Instantiated weapons. selectedWeapon indexes this list, and almost every weapon getter
		/// reads from it.
		/// </summary>
		List<GenericWeapon> weaponList = new List<GenericWeapon>();
		/// <summary>
		/// The state machine starts by raising the weapon.
		/// </summary>
		WeaponState weaponState = WeaponState.takeWeapon;

		/// <summary>
		/// Prefabs used to fill the missile, bullet and grenade pools in Load.
		/// </summary>
		public GameObject genericMisil;
		public GameObject genericBullet;
		public GameObject genericGrenade;
		

		/// <summary>
		/// First-person clip names are built as prefix + family + suffix. For example, "Weapon_" +
		/// "Rifle" + "Shoot" gives "Weapon_RifleShoot".
		/// </summary>
		private const string MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX = "Weapon_";
		/// <summary>
		/// Clip played while the weapon is lowered, the camera is off its zero pose, or the object
		/// was just enabled.
		/// </summary>
		private const string MAIN_CHARACTER_WEAPONS_ANIMATION_ALL = "Weapon_All";
		private const string GUARD_ANIMATION_SUFIX = "Guard";
		private const string SHOOT_ANIMATION_SUFIX = "Shoot";
		/// <summary>
		/// Animator layer indexes: lower body on 0, upper body on 1.
		/// </summary>
		private const int DOWN_PART_LAYER = 0;
		private const int UP_PART_LAYER = 1;
		private const string RIFLE_NAME = "Rifle";
		private const string MACHINEGUN_NAME = "Machinegun";
		private const string BAZOOKA_NAME = "Bazooka";
		/// <summary>
		/// A hidden weapon sits this far below its base height. For example, a base y of -1 hides
		/// at -5.
		/// </summary>
		float weaponOffsetPositionY = -4.0f;
		/// <summary>
		/// Rest height of MainMesh, read in FindSomeImportantObjects. TakeWeapon raises the weapon
		/// up to it.
		/// </summary>
		float weaponBasePositionY;
		/// <summary>
		/// Only y changes when lowering and raising. UpdateMainMeshLocalPosition adds recoil to
		/// this vector.
		/// </summary>
		Vector3 WeaponPosition = Vector3.zero;

		/// <summary>
		/// Found by child name in FindSomeImportantObjects. EnableOrDisableRenderers toggles them
		/// each time it runs.
		/// </summary>
		GameObject WeaponBase_Rifle, WeaponBase_BasicGun, WeaponBase_ShotGun, WeaponBase_MachineGun, WeaponBase_Bazooka, Bullet, FlashOne;
		/// <summary>
		/// Gets mainTexture, or secondaryTexture when a basic gun is selected, and is hidden while
		/// the machine gun base is active.
		/// </summary>
		GameObject MeshToTexturize;

		/// <summary>
		/// Index into weaponList. It wraps to 0 in HandleWeaponSelection and TryToChangeWeapon;
		/// SetSelectedWeapon assigns it without a range check.
		/// </summary>
		int selectedWeapon = 0;
		float timerBetweenWeaponChange = 0.0f;
		/// <summary>
		/// Set to 2.0 by every shot and decremented by UpdateTimers, so GetHaveRecenltyShooteed
		/// reports true for two seconds after firing.
		/// </summary>
		float lastTimeShootCounter = 0.0f;		
		/// <summary>
		/// Reset to zero at each shot and grown only while the trigger is held in a shoot state. It
		/// is compared against the weapon's ShootMinTime.
		/// </summary>
		float counterBetweenShoots = 0.0f;

		/// <summary>
		/// The bazooka launches its missile once the shoot clip has played for more than 0.35
		/// seconds. misilHasToBeShooted limits this to one missile per clip.
		/// </summary>
		float counterBeforeShotingMisil = 0.0f;
		bool misilHasToBeShooted = true;


		/// <summary>
		/// Recoil splines restarted by shots in RifleShoot. For weapons with recoil enabled, their
		/// EndState gates when the next shot may fire.
		/// </summary>
		GenericSplineFunction splineForRecoilPosition;
		GenericSplineFunction splineForRecoilRotation;


		// RIFLES FOR THE SCENE
		List<GameObject> misilList = new List<GameObject>();
		/// <summary>
		/// Fixed pools reused in ring order through actualPhyBulletIndex and actualPhyGrenadeIndex.
		/// </summary>
		List<GenericPhyBullet> phyBulletList = new List<GenericPhyBullet>();
		List<GenericPhyGrenade> phyGrenadeList = new List<GenericPhyGrenade>();
		int actualPhyBulletIndex = 0;
		int actualPhyGrenadeIndex = 0;

        // BULLET TIME
		bool bulletTimeEnabled = false;
		/// <summary>
		/// Ranges 0 to 100. It drains while bullet time is on and refills once
		/// timeBeforeReloadingBulletTime has run out.
		/// </summary>
		float bulletTimePower = 100.0f;
		/// <summary>
		/// Reset to 9 while bullet time is on. Refilling starts only after it counts down to zero
		/// with bullet time off.
		/// </summary>
		float timeBeforeReloadingBulletTime = 9.0f;
	
        // OTHERS
		private Vector3 basePosition = Vector3.zero;			// our transform
		private Quaternion baseRotation = Quaternion.identity;		// our transform

		/// <summary>
		/// Texture choices for MeshToTexturize, switched by EnableOrDisableRenderers depending on
		/// whether a basic gun is selected.
		/// </summary>
		public Texture mainTexture;
		public Texture secondaryTexture;
		
		/// <summary>
		/// Cleared on the first Load so later calls, including Start after an earlier manual Load,
		/// return at once.
		/// </summary>
		bool needsToBeLoaded = true;
		Light spotlight;
		/// <summary>
		/// Legacy Animation for first-person clips, taken from MainMesh or, failing that, from this
		/// object. Every use checks for null.
		/// </summary>
		Animation meshAnimation;	

		RALNEVANFirstPersonController characterController = null;


		void OnCollisionEnter(Collision col){
		}
	


        /// <summary>
        /// True for two seconds of scaled time after any bullet, grenade or missile shot.
        /// </summary>
        public override bool GetHaveRecenltyShooteed()
        {
            if (lastTimeShootCounter > 0.0f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when no Animation component was found, so shoot states that wait on this
        /// are not blocked.
        /// </summary>
        private bool GetMeshAnimationPlaying()
        {
            if (meshAnimation)
            {
                return meshAnimation.isPlaying;
            }
            return false;
        }

	
        /// <summary>
        /// Checks one named clip; the bazooka shoot state uses it to know when its clip has ended.
        /// </summary>
        private bool GetMeshAnimationPlaying(string animationName)
        {
            if (meshAnimation)
            {
                return meshAnimation.IsPlaying(animationName);
            }
            return false;
        }
     
		/// <summary>
		/// Runs GetComponent on each access, so it returns null if the rigid body object has no
		/// Collider.
		/// </summary>
		public Collider CharacterRigidBodyCollider{
            get
            {
                return CharacterRigidBody.GetComponent<Collider>();
            }
		}

		/// <summary>
		/// Called every unpaused frame, so it overrides cursor changes made elsewhere.
		/// </summary>
		private void HandleCursor(){

			if(cursorEnabledInEditorMode)
			{
				if(!Cursor.visible){
					Cursor.visible = true;
				}
				Cursor.lockState = CursorLockMode.None;
			}
			else
			{
				if(Cursor.visible){
					Cursor.visible = false;
				}
				Cursor.lockState = CursorLockMode.Locked;
			}
		}
		
		/// <summary>
		/// Blocks ReposionatePlayerToBase until UpdateTimers has removed 1.0 of scaled time. At
		/// bullet time scale 0.5 that is about two real seconds.
		/// </summary>
		public void RepositionatePlayerDisabledThisFrame(){
			repositionatePlayerDisabledThisFrameCounter = 1.0f;
		}

		/// <summary>
		/// Makes the next UpdateWeaponStates call play the Weapon_All clip.
		/// </summary>
		private void OnEnable(){
			justEnabled = true;
		}
		
		/// <summary>
		/// Logs the zone even when blocked, then restores the position and rotation captured at
		/// Load.
		/// </summary>
		public void ReposionatePlayerToBase(string zone){

            UnityEngine.Debug.Log("ReposionatePlayerToBase in " + zone);

			if(repositionatePlayerDisabledThisFrameCounter>=0){
				return;
			}
			transform.position = basePosition;
			transform.rotation = baseRotation;
            BasicFunctions.ShowBasicMessage("REPOSIONATED!", 2.0f);
		}

		/// <summary>
		/// Must run before CreateMisils, which parents every pooled missile under this object.
		/// </summary>
		private void CreateContainers(){
			misilsContainer = new GameObject("_MISILS");
		}
						
		/// <summary>
		/// The attack timer is clamped at zero before subtracting, so it stays within one frame's
		/// delta time below zero instead of drifting.
		/// </summary>
		public void UpdateTimers(){
			if(timerBetweenReceivedAttacks <= 0.0f){
				timerBetweenReceivedAttacks = 0.0f;
			}
			timerBetweenReceivedAttacks -= Time.deltaTime;

			repositionatePlayerDisabledThisFrameCounter-=Time.deltaTime;

			lastTimeShootCounter -= Time.deltaTime;

		}

		public GameObject GetCharacterRigidBodyObject(){
			return CharacterRigidBody;
		}
	
		/// <summary>
		/// Each of these type checks indexes weaponList with selectedWeapon, so they throw when the
		/// list is empty.
		/// </summary>
		bool GetBasicGunSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.basicGun);
		}

		bool GetShotGunSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.shotgun);
		}

		bool GetGrenadeLauncherSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.grenadeLauncher);
		}

		bool GetNoWeaponSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.noWeapon);
		}

		bool GetBazookaSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.bazooka);
		}

		bool GetRifleSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.rifle);
		}

		bool GetMachineGunSelected(){
			return (weaponList[selectedWeapon].weaponType == GenericWeapon.WeaponType.machinegun);
		}

		/// <summary>
		/// In third person the weapon bases follow the weapon type directly. In first person they
		/// follow actualAnimationName, which changes while the weapon is lowered, so the visible
		/// model swaps out of sight.
		/// </summary>
		private void EnableOrDisableRenderers(){

			// The first-person mesh shows only when alive, in first person, and holding something
			// other than noWeapon.
			MainMesh.gameObject.SetActive(!GetDeadState() && !ThirdPersonCharacter && GetActualWeaponIsAWeapon() );		

			if(ThirdPersonCharacter){
				
				WeaponBase_Rifle.gameObject.SetActive(GetRifleSelected() || GetGrenadeLauncherSelected() ); 
				WeaponBase_MachineGun.gameObject.SetActive(GetMachineGunSelected() ); 
				WeaponBase_Bazooka.gameObject.SetActive(GetBazookaSelected() ); 
				WeaponBase_BasicGun.gameObject.SetActive(GetBasicGunSelected() ); 
				WeaponBase_ShotGun.gameObject.SetActive(GetShotGunSelected() ); 
			}else{
				// With the Rifle family, the rifle base covers rifle, grenade launcher and
				// noWeapon; basic guns and shotguns have their own bases.
				WeaponBase_Rifle.gameObject.SetActive(actualAnimationName == RIFLE_NAME && !GetBasicGunSelected() && !GetShotGunSelected());
				WeaponBase_MachineGun.gameObject.SetActive(actualAnimationName == MACHINEGUN_NAME); 
				WeaponBase_Bazooka.gameObject.SetActive(actualAnimationName == BAZOOKA_NAME); 
				WeaponBase_BasicGun.gameObject.SetActive(actualAnimationName == RIFLE_NAME && GetBasicGunSelected());
				WeaponBase_ShotGun.gameObject.SetActive(actualAnimationName == RIFLE_NAME && GetShotGunSelected());
			}
			// Only the selected weapon instance stays active; every other instance is deactivated.
			for(int i = 0;  i<weaponList.Count; i++){
				weaponList[i].gameObject.SetActive(selectedWeapon == i);
			}

            Bullet.gameObject.SetActive(actualAnimationName == RIFLE_NAME && !GetBasicGunSelected() && !GetShotGunSelected() && !ThirdPersonCharacter);
            FlashOne.gameObject.SetActive(!GetBasicGunSelected() && !GetShotGunSelected());

            if (!GetBasicGunSelected())
            {
				MeshToTexturize.GetComponent<Renderer>().material.mainTexture = mainTexture;
			}
			else{
				MeshToTexturize.GetComponent<Renderer>().material.mainTexture = secondaryTexture;
			}
			
			// The hands mesh is hidden whenever the machine gun base is active.
			MeshToTexturize.GetComponent<Renderer>().enabled = !WeaponBase_MachineGun.gameObject.activeSelf;
		}
	
		/// <summary>
		/// First person only. For example, a base y of -1 with a recoil point of (0,0,-0.16) gives
		/// (0,-1,-0.16).
		/// </summary>
		private void UpdateMainMeshLocalPosition(){
			
			if(ThirdPersonCameraEnabled == false){
				MainMesh.transform.localPosition = WeaponPosition + splineForRecoilPosition.GetActualPoint();
			}
		}
	
        /// <summary>
        /// Recursively turns off shadow casting on this transform's renderers. It does nothing in
        /// third person, where ThirdPersonCharacter is set before Load calls this.
        /// </summary>
        private void DisableAllShadows(Transform src) {


            if (ThirdPersonCharacter)
            {
                return;
            }

            if (src.GetComponent<Renderer>())
            {
                src.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }     

            foreach (Transform child in src) {

                Transform newTransform = src.Find(child.name);
                if (newTransform)
                {
                    DisableAllShadows(child);
                }
            }
        }

		public float GetLife(){
			return life;
		}

		public void SetLife(float l){
			life = l;
		}	

		/// <summary>
		/// Capped at 100. For example, life 80 plus 50 gives 100.
		/// </summary>
		public void AddLife(float l){
            BasicFunctions.ShowBasicMessage("LIFE RESTORED!", 2.0f);
			life += l;
			if(life >= 100){
				life = 100;
			}
		}
	
		/// <summary>
		/// The tremor dips down and back before returning to zero, and the recoil position kicks
		/// back 0.16 on z and returns. Every spline gets ForceEnd at build time, and later code
		/// restarts them.
		/// </summary>
		private void CreateCameraAndOthersSpline(){

			cameraTremorSpline = new GenericSplineFunction();
			cameraTremorSpline.AddPoint(new Vector3(0,0,0),false);
			cameraTremorSpline.AddPoint(new Vector3(0,-1,-1),false);
			cameraTremorSpline.AddPoint(new Vector3(0,-0.5f,1),false);
			cameraTremorSpline.AddPoint(new Vector3(0,0,0),true);
			cameraTremorSpline.ForceEnd();

			splineForRecoilPosition = new GenericSplineFunction();
			splineForRecoilPosition.AddPoint(new Vector3(0,0,0),false);
			splineForRecoilPosition.AddPoint(new Vector3(0,0,-0.16f),false);
			splineForRecoilPosition.AddPoint(new Vector3(0,0,0),true);
			splineForRecoilPosition.ForceEnd();

			splineForRecoilRotation = new GenericSplineFunction();
			splineForRecoilRotation.AddPoint(new Vector3(0,0,0),false);
			splineForRecoilRotation.AddPoint(new Vector3(0,0,0),false);
			splineForRecoilRotation.AddPoint(new Vector3(0,0,0),true);
			splineForRecoilRotation.ForceEnd();
		}


		/// <summary>
		/// Restarting the spline replays the dip, which UpdateCameraAndOthers applies through
		/// tremorMultiplier.
		/// </summary>
		private void GenerateNewTremor(){
			cameraTremorSpline.Restart();
		}
	
		/// <summary>
		/// Ignored while dead or during the 0.5-second cooldown. For example, two 30-damage hits
		/// 0.2 seconds apart reduce life from 100 to 70 only once.
		/// </summary>
		public void ReceiveAttack(float damage){
			if(!GetDeadState()){
				if(timerBetweenReceivedAttacks <= 0.0f){

					// SOUND
					if(HitReceivedSoundList.Count > 0){
						int soundIndex = UnityEngine.Random.Range(0,HitReceivedSoundList.Count);
						RALNEVAN.Basics.BasicFunctions.PlaySound(FirstPersonCamera.GetComponent<AudioSource>(), HitReceivedSoundList[soundIndex], 1.0f);
					}

					GenerateNewTremor();
										
					// Makes the third-person upper layer play ReceiveHit until that state nears
					// its end.
					receivingShoot = true;


					if(MainHUD.Singleton){
						MainHUD.Singleton.NewStrike();
					}
				
					timerBetweenReceivedAttacks = 0.5f;
					life -= damage;
					if(life <= 0){
						life = 0;
						// Life is clamped to 0 before death, so GetLife never reports a negative
						// value after a fatal hit.
						GoToDeadState();
					}
				}
			}
		}
	
		private void Resurrect(){
			if(deadState){
                UnityEngine.Debug.Log("Resurrect");
				life = 100;
				deadState = false;
			}

		}
	
		/// <summary>
		/// Runs once per death because of the deadState check. Switching to leaveWeapon lowers the
		/// weapon while the camera sinks and rolls.
		/// </summary>
		public void GoToDeadState(){

			if(!deadState){

                UnityEngine.Debug.Log("WeAreDead");
                RALNEVAN.Basics.BasicFunctions.PlaySound(FirstPersonCamera.GetComponent<AudioSource>(), sound_weDead, 0.4f);

				cameraRotationSign = 1;
				if(UnityEngine.Random.Range(0,100) < 50){
					cameraRotationSign = -1;
		        }

				deadState = true;
				weaponState = WeaponState.leaveWeapon;
				
				if(AdsManager.Instance)
				{
					AdsManager.Instance.ShowAds(Location.MissionEnd);
				}
			}		
		}

		public bool GetDeadState(){
			return deadState;
		}

		/// <summary>
		/// Third person counts as zero at all times. In first person, UpdateDead clamps to exactly
		/// 0, so the exact comparison is reached once the recovery finishes.
		/// </summary>
		private bool GetCameraInZeroPosition(){

			if(ThirdPersonCameraEnabled){
				return true;
			}

			return cameraYOffset == 0.0f && cameraRotation == 0.0f;
		}


		/// <summary>
		/// While dead, the camera sinks 4 units per second to -1.61 (about 0.4 seconds) and rolls
		/// 160 degrees per second to 80 (0.5 seconds). When alive, both ease back at the same
		/// rates.
		/// </summary>
		private void UpdateDead(){

			if(deadState){
				// DESCENSO
				cameraYOffset -= 4.0f * Time.deltaTime;
				if(cameraYOffset <= -1.61f){
					cameraYOffset = -1.61f;
				}
				// GIRO DE CAMARA
				cameraRotation += 160.0f * Time.deltaTime;
				if(cameraRotation >= 80.0f){
					cameraRotation = 80.0f;
				}	
			}
			else{
				// DESCENSO
				cameraYOffset += 4.0f * Time.deltaTime;
				if(cameraYOffset >= 0.0f){
					cameraYOffset = 0.0f;
				}
				// GIRO DE CAMARA
				cameraRotation -= 160.0f * Time.deltaTime;
				if(cameraRotation <= 0.0f){
					cameraRotation = 0.0f;
				}	
			}
		}

		private void UpdateCameraAndOthers(){

			// Advanced every frame in both views, but applied to PlayerContainer only in first
			// person.
			cameraTremorSpline.UpdateUntilEnd(10000.0f *Time.deltaTime);
			if(ThirdPersonCameraEnabled == false){
				PlayerContainer.transform.localPosition =  PlayerContainerBasePosition + (tremorMultiplier * cameraTremorSpline.GetActualPoint());
			}				
			
			if(GetDeadState())
            {
				// The camera pose is rebuilt from its base each frame rather than rotated
				// incrementally, so the roll angle cannot build up.
				FirstPersonCamera.transform.localPosition = cameraBasePosition + new Vector3(0.0f, cameraYOffset, 0.0f);
				FirstPersonCamera.transform.localRotation = Quaternion.identity;
				FirstPersonCamera.transform.Rotate(new Vector3(0.0f, 0.0f, cameraRotationSign	 * cameraRotation),Space.Self);
            }

            if (characterController)
            {
                // The first-person controller is disabled while dead, so movement and look stop
                // during the death pose.
                characterController.enabled = !deadState;
            }

			// Faster weapons finish their recoil sooner: the step scales with RecoilSpeed, and the
			// rifle shoot state waits on EndState.
			splineForRecoilPosition.UpdateUntilEnd(GetActualWeaponRecoilSpeed() * 4000.0f *Time.deltaTime);
			splineForRecoilRotation.UpdateUntilEnd(GetActualWeaponRecoilSpeed() * 4000.0f *Time.deltaTime);
		}
	
		private void UpdateDebug(){

			

		}
	
		/// <summary>
		/// Every reference is looked up by child name. Base positions are read here, before any
		/// per-frame offset moves these objects.
		/// </summary>
		private void FindSomeImportantObjects(){
			
			characterController = base.GetComponent<RALNEVANFirstPersonController>();
            FirstPersonCamera = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "FirstPersonCamera").gameObject;
			PlayerContainer = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform , "PlayerContainer");
			PlayerAim = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "PlayerAim");
			MainMesh = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "MainMesh").gameObject;
			PlayerContainerBasePosition = PlayerContainer.transform.localPosition;
			cameraBasePosition = FirstPersonCamera.transform.localPosition;
			

			PlayerAimOriginalLocalPosition = PlayerAim.localPosition;
			weaponBasePositionY = MainMesh.transform.localPosition.y;
			WeaponPosition = new Vector3(0.0f, weaponBasePositionY, 0.0f);
			CharacterRigidBody = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "CharacterRigidBody").gameObject;
			WeaponBase_Bazooka = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_Bazooka").gameObject;
			WeaponBase_MachineGun = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_MachineGun").gameObject;
			WeaponBase_Rifle = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_Rifle").gameObject;
			WeaponBase_BasicGun = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_BasicGun").gameObject;
			WeaponBase_ShotGun = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeaponBase_ShotGun").gameObject;
			Bullet = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Bullet").gameObject;
			FlashOne = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Box001").gameObject;

			MeshToTexturize = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "HandsOK").gameObject;
			WeapongLight = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "WeapongLight").GetComponent<Light>();
			
			baseWeapongLightIntensity = WeapongLight.intensity;


			spotlight = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "Spotlight").GetComponent<Light>();

			// Called again every unpaused frame, so a DepthOfField component added later is still
			// picked up.
			TestIfPostProcessAreAsignedToCamera();

			
			// Falls back to an Animation on this object when MainMesh has none.
			meshAnimation = MainMesh.GetComponent<Animation>();
			if(meshAnimation == null){
				meshAnimation = GetComponent<Animation>();
			}
			

		}
	
		/// <summary>
		/// Needs MainMesh, so it runs after FindSomeImportantObjects. The stored base rotation is
		/// what HandleMainMeshMovement resets to each frame.
		/// </summary>
		private void LoadMainMeshMovementHandle(){
			mainMeshBaseRotation = MainMesh.transform.localRotation;
			mainMeshActualRotation = mainMeshTargetRotation;
			

		}


		private void UpdateInputVariables(){
			// Enables the gyroscope every frame, even when gyroscope camera control is off.
			Input.gyro.enabled = true;
			characterController.enableManualJoystickToMoveCamera = enableManualJoystickToMoveCamera;
			characterController.enableGyroscopeToMoveCamera = enableGyroscopeToMoveCamera;
			characterController.enableManualJoystickToMoveCharacter = enableManualJoystickToMoveCharacter;
			characterController.automaticForwardMovement = automaticForwardMovement;
			characterController.automaticShootOnEnemies = automaticShootOnEnemies;
		}

        /// <summary>
        /// A new joystick, if present, sets sway targets. Its y sign maps opposite to the Vertical
        /// axis handled in HandleMainMeshMovement (positive y gives x = 1).
        /// </summary>
        private void CatchNewJoystickActions(){
            if (RALNEVANNewJoystick.Singleton != null)
            {
                if (RALNEVANNewJoystick.Singleton.JoystickInput.x < 0.0f)
                {
                    mainMeshTargetRotation.y = -5.0f; 
                }

                if (RALNEVANNewJoystick.Singleton.JoystickInput.x > 0.0f)
                {
                    mainMeshTargetRotation.y = 5.0f;
                }

                if (RALNEVANNewJoystick.Singleton.JoystickInput.y > 0.0f)
                {
                    mainMeshTargetRotation.x = 1.0f;
                }

                if (RALNEVANNewJoystick.Singleton.JoystickInput.y < 0.0f)
                {
                    mainMeshTargetRotation.x = -1.0f;
                }            
            }
        }


		/// <summary>
		/// Input sets the targets, the Lerps pull them back to zero, and the mesh rotation is
		/// rebuilt from its base each frame. For example, at 60 fps a target of 5 drops to 4.25
		/// after one frame.
		/// </summary>
		private void HandleMainMeshMovement(){

			if (enableManualJoystickToMoveCharacter){ 
                CatchNewJoystickActions();

                if (RALNEVANCrossPlatformInputManager.GetAxis("Horizontal") < 0.0f){
					mainMeshTargetRotation.y = -5.0f; 
				}
				if (RALNEVANCrossPlatformInputManager.GetAxis("Horizontal") > 0.0f){
					mainMeshTargetRotation.y = 5.0f;
				}
				if (RALNEVANCrossPlatformInputManager.GetAxis("Vertical") < 0.0f){
					mainMeshTargetRotation.x = 1.0f;
				}
				if (RALNEVANCrossPlatformInputManager.GetAxis("Vertical") > 0.0f){
					mainMeshTargetRotation.x = -1.0f;
				}
			}

			mainMeshTargetRotation = Vector3.Lerp(mainMeshTargetRotation, Vector3.zero , 9.0f * Time.deltaTime);
			mainMeshActualRotation = Vector3.Lerp(mainMeshActualRotation, mainMeshTargetRotation , 9.0f * Time.deltaTime);

			MainMesh.transform.localRotation = mainMeshBaseRotation;	
			// Sway and aim rotation are skipped for 0.5 seconds after a weapon change and while
			// the camera is off its zero pose, leaving the base rotation.
			if(timeBeforeChangeAim <= 0.0f && GetCameraInZeroPosition()){
				if(AimEnabled) {
					MainMesh.transform.localRotation = Quaternion.Euler(GetActualWeaponAimRotation());
				}
				else{
					MainMesh.transform.Rotate(mainMeshActualRotation + splineForRecoilRotation.GetActualPoint());
					
				}
				characterController.m_UseFovKick = false;
			}

			timeBeforeChangeAim -= Time.deltaTime;
		}
	
	
		/// <summary>
		/// Cycles on release of ChangeWeapon. For example, with 3 weapons, index 2 wraps to 0. The
		/// guard states see haveToGoToGuardState, lower the weapon, and TakeWeapon raises the new
		/// one.
		/// </summary>
		private void HandleWeaponSelection(){	

			if(RALNEVANCrossPlatformInputManager.GetButtonUp("ChangeWeapon") && timerBetweenWeaponChange <= 0.0f){

				timeBeforeChangeAim = 0.5f;

				selectedWeapon++;
				if(selectedWeapon > weaponList.Count-1){
					selectedWeapon = 0;
				}
				haveToGoToGuardState = true;
				BasicFunctions.ShowBasicMessage(GetSelectedWeaponName() + " SELECTED!", 2.0f);
			}
			timerBetweenWeaponChange -= Time.deltaTime;
			if(timerBetweenWeaponChange <= 0.0f){
				timerBetweenWeaponChange = 0.0f;
			}

		}

        public bool AimEnabled
        {
            get { return aimEnabled; }
        }

        /// <summary>
        /// Third-person mode is decided entirely by whether LoadThirdPersonCamera found a
        /// ThirdPersonCharacter child.
        /// </summary>
        public bool ThirdPersonCameraEnabled
        {
			get{ return ThirdPersonCharacter != null;}
		}

		private Vector3 GetActualWeaponAimOffset(){
			return weaponList[selectedWeapon].aimOffset;
		}
	
		private Vector3 GetActualWeaponAimRotation(){
			return weaponList[selectedWeapon].aimRotation;
		}
	

		/// <summary>
		/// Toggles on release of Aim with a 0.5-second debounce, then moves the field of view
		/// linearly toward the weapon's aimFOV or defaultFov and shifts PlayerAim.
		/// </summary>
		private void HandleWeaponAim(){
			bool secondaryActionKeyDowned = false;

			if(RALNEVANCrossPlatformInputManager.GetButtonUp("Aim")){
				secondaryActionKeyDowned = true;
			}

            if (secondaryActionKeyDowned && timeBetweenAims <= 0.0f)
            {
				aimEnabled = !aimEnabled && AIM_ALLOWED;
                timeBetweenAims = 0.5f;
            }

			timeBetweenAims -= Time.deltaTime;

			if(AIM_ALLOWED){

				Camera camera = FirstPersonCamera.GetComponent<Camera>();
				   
				if(aimEnabled){
                    Vector3 aimOffset = GetActualWeaponAimOffset();
					PlayerAim.localPosition = PlayerAimOriginalLocalPosition +  aimOffset;
			
					camera.fieldOfView -= aimSpeed * Time.deltaTime;
					if(camera.fieldOfView <= GetSelectedWeaponFov()){
						camera.fieldOfView = GetSelectedWeaponFov();
					}
					
					EnableDepthOfFieldScatterIfItsPossible(true);
				}
				else{
                    PlayerAim.localPosition = PlayerAimOriginalLocalPosition;
			
					camera.fieldOfView += aimSpeed * Time.deltaTime;
					if(camera.fieldOfView >= defaultFov){
						camera.fieldOfView = defaultFov;
					}
					EnableDepthOfFieldScatterIfItsPossible(false);
				}


				
			}
		}
	
		
		/// <summary>
		/// Searches only while no component is cached, so the per-frame call costs little once one
		/// is found.
		/// </summary>
		private void TestIfPostProcessAreAsignedToCamera(){

			if(!depthOfFieldScatter){
                depthOfFieldScatter = FirstPersonCamera.GetComponent("DepthOfField") as MonoBehaviour;
			}
			
		}
		
		private void EnableDepthOfFieldScatterIfItsPossible(bool e){
			if(depthOfFieldScatter != null){
				depthOfFieldScatter.enabled = e;
			}
		}


	
		private void ShowLight(float time){
			lightShowingCounter = time;
		}

		/// <summary>
		/// The light is placed at the launch zone origin each frame and shown while the ShowLight
		/// counter is positive.
		/// </summary>
		private void UpdateLights(){

			WeapongLight.transform.parent = GetActualWeaponLaunchZone();
			WeapongLight.transform.localPosition = Vector3.zero;

			if(weapongLightShadowsEnabled){
				WeapongLight.shadows = LightShadows.Hard;
			}
			else{
				WeapongLight.shadows = LightShadows.None;
			}
			
			WeapongLight.intensity = weaponLightIntensityMultiplier * baseWeapongLightIntensity;
			
			WeapongLight.enabled = lightShowingCounter>0.0f;
			
			lightShowingCounter -= Time.deltaTime;
			if(lightShowingCounter <= 0.0f){
				lightShowingCounter = 0.0f;
			}
		}
	

		/// <summary>
		/// In a night scene the spotlight starts switched on, otherwise off. Nothing changes when
		/// no scene configuration exists.
		/// </summary>
		private void LoadProtections(){

			if(GenericSceneConfiguration.Singleton){

				SetSpotLightState( GenericSceneConfiguration.Singleton.NightScene );
				
			}
		}

		public void ChangeCharacter(){
			 Singleton = this;
			characterController.RestartRotations();
		}
	
		/// <summary>
		/// True after more than 2 seconds without ground contact.
		/// </summary>
		private bool GetFalling(){
			return notGroundedCounter > timeNotGroundedBeforeDie;
		}
	
		/// <summary>
		/// Landing after more than 2 seconds airborne applies 100000 damage. For example, 2.5
		/// seconds in the air followed by touching down kills the character, while 1.5 seconds does
		/// not.
		/// </summary>
		private void UpdateProtections(){

			Singleton = this;
			
			if(!GetDeadState()){
				if(characterController.IsGrounded){
					if(GetFalling()){
						Singleton.ReceiveAttack(100000.0f);
					}
					
					notGroundedCounter = 0.0f;
				}
				else{
					notGroundedCounter += Time.deltaTime;
				}
			}
		}
	
		/// <summary>
		/// Calls the selected weapon's NewShoot, the per-shot hook that runs alongside each
		/// projectile spawn.
		/// </summary>
		private void PlayWeaponShootSound(){
			weaponList[selectedWeapon].NewShoot();
		}

		/// <summary>
		/// Maps the weapon type to its guard state: pistol-like and rifle-like types share
		/// rifle_guard, and noWeapon goes back to leaveWeapon.
		/// </summary>
		private void GoToActualGuardState(){
			switch(	weaponList[selectedWeapon].weaponType){
				case GenericWeapon.WeaponType.basicGun:
				case GenericWeapon.WeaponType.shotgun:
				case GenericWeapon.WeaponType.rifle:	
				case GenericWeapon.WeaponType.grenadeLauncher:			
					weaponState = WeaponState.rifle_guard; 
					break;
				case GenericWeapon.WeaponType.noWeapon:
					weaponState = WeaponState.leaveWeapon;			
					break;
				case GenericWeapon.WeaponType.machinegun:									
					weaponState = WeaponState.machinegun_guard;										
					break;
				case GenericWeapon.WeaponType.bazooka:									
					weaponState = WeaponState.bazooka_guard;										
					break;
			}		
		}

		/// <summary>
		/// Chooses the clip family for the selected weapon; noWeapon uses the Rifle family. Called
		/// while the weapon is hidden so the first-person model swaps out of sight.
		/// </summary>
		private void GoToActualGuardAnimation(){


			switch(	weaponList[selectedWeapon].weaponType){
				case GenericWeapon.WeaponType.basicGun:
				case GenericWeapon.WeaponType.shotgun:
				case GenericWeapon.WeaponType.rifle:		
				case GenericWeapon.WeaponType.grenadeLauncher:	
				case GenericWeapon.WeaponType.noWeapon:										
					actualAnimationName = RIFLE_NAME; 
					break;
				case GenericWeapon.WeaponType.machinegun:							
					actualAnimationName = MACHINEGUN_NAME;					
					break;
				case GenericWeapon.WeaponType.bazooka:							
					actualAnimationName = BAZOOKA_NAME;					
					break;	
			}
			actionSufix = GUARD_ANIMATION_SUFIX;
		}

		/// <summary>
		/// Raises the weapon 9 units per second. For example, from base - 4 to base takes about
		/// 0.44 seconds. An empty weapon goes straight to its guard state, which sends it back to
		/// leaveWeapon.
		/// </summary>
		private void TakeWeapon(){
			EnableOrDisableRenderers();
			GoToActualGuardAnimation();
            if (GetWeNeedAmmo())
            {
				GoToActualGuardState();
			}else{
				WeaponPosition.y += 9.0f * Time.deltaTime;
                if (WeaponPosition.y >= weaponBasePositionY)
                {
					WeaponPosition.y = weaponBasePositionY;
					GoToActualGuardState();
				}
			}
		}

		/// <summary>
		/// In third person the large speed hides or raises the weapon within a single frame.
		/// </summary>
		private float GetHideLeaveWeaponSpeed(){

			if(ThirdPersonCameraEnabled){
				return 9999.0f;
			}
			return 9.0f;
		}

		/// <summary>
		/// Lowers the weapon. Once at the bottom, it waits for the camera to return to its zero
		/// pose before switching the clip family and starting TakeWeapon, so a dead character keeps
		/// the weapon down.
		/// </summary>
		private void LeaveWeapon(){
			WeaponPosition.y -= GetHideLeaveWeaponSpeed() * Time.deltaTime;
            if (WeaponPosition.y <= weaponBasePositionY + weaponOffsetPositionY)
            {
				WeaponPosition.y = weaponBasePositionY + weaponOffsetPositionY;
                if (GetCameraInZeroPosition())
                {
					haveToGoToGuardState = false;
					GoToActualGuardAnimation();				
					weaponState = WeaponState.takeWeapon;
				}
			}
		}

		/// <summary>
		/// Lowers the weapon without changing state; used while empty.
		/// </summary>
		private void HideWeapon(){
			WeaponPosition.y -= GetHideLeaveWeaponSpeed() * Time.deltaTime;
            if (WeaponPosition.y <= weaponBasePositionY + weaponOffsetPositionY)
            {
				WeaponPosition.y = weaponBasePositionY + weaponOffsetPositionY;
			}
		}

		private bool HideWeaponIfWeNeedAmmo(){
            if (GetWeNeedAmmo())
            {
				HideWeapon();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the held state, so holding Action keeps requesting shots every frame.
		/// </summary>
		public bool GetWeWantAction(){

			if(RALNEVANCrossPlatformInputManager.GetButton("Action")){
				return true;
			}
			return false;
		}
		

		// THIS COMMAND ARE ONLY FOR AUTOMATIC CONTROL... MUST NOT BE USED ON OTHERS SITUACIONES
		public void ForceShoot(){
			// Lasts one UpdateWeaponStates call. A held Action button replaces it with the
			// camera-zero check.
			forceShootThisFrame = true;	
		}

		/// <summary>
		/// One call per frame, or a forced call from SetSelectedWeapon. It decides shooting,
		/// advances the state, and then plays the resulting first-person clip at finalSpeed.
		/// </summary>
		private void UpdateWeaponStates(bool force){
			float finalSpeed = 1.0f;

			bool shootKeyIsPressed = forceShootThisFrame;
				forceShootThisFrame = false;		

                // We want to fire?
				if (GetWeWantAction() && !GetDeadState()){
					// May switch to another weapon that has ammo and show the empty message before
					// any state logic runs.
					TestIfWeHaveAmmoToShowTheMessage();
					shootKeyIsPressed = GetCameraInZeroPosition();
				}
		

			// TAKING AND LEAVING WEAPON CONTROL
			bool testing = false;

			switch(weaponState){
				case WeaponState.leaveWeapon:
                    if(testing) UnityEngine.Debug.Log("weaponState: leaveWeapon");
					LeaveWeapon(); 										
					break;
				case WeaponState.takeWeapon:
                    if (testing) UnityEngine.Debug.Log("weaponState: takeWeapon");
					TakeWeapon(); 										
					break;
				case WeaponState.rifle_guard:
                    if (testing) UnityEngine.Debug.Log("weaponState: rifle_guard");
					actualAnimationName = RIFLE_NAME; 
					actionSufix = GUARD_ANIMATION_SUFIX;
					
					// In every guard state, an empty weapon or a pending weapon change leads to
					// leaveWeapon before any shot is considered.
					if(HideWeaponIfWeNeedAmmo()){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(haveToGoToGuardState){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(shootKeyIsPressed && !GetWeNeedAmmo() && splineForRecoilPosition.EndState && splineForRecoilRotation.EndState){
                        if(GetGrenadeLauncherSelected()){

                        }
                        else
                        {
						    ShootSimpleBullets("rifle_guard");
                        }
						weaponState = WeaponState.RifleShoot;	
					}
					
					break;
				case WeaponState.RifleShoot:
                    if (testing) UnityEngine.Debug.Log("weaponState: RifleShoot");
                    // The shoot clip plays at the weapon's ShootSpeed; guard clips keep speed 1.
                    finalSpeed = GetShootSpeed();
					actualAnimationName = RIFLE_NAME; 
					actionSufix = SHOOT_ANIMATION_SUFIX;
						if(HideWeaponIfWeNeedAmmo()){
							weaponState = WeaponState.leaveWeapon;										
						}
						else if(shootKeyIsPressed && !GetWeNeedAmmo()){
							
							// With recoil enabled, a shot waits for both recoil splines to end and
							// the clip to stop, then restarts the recoil. The grenade launcher
							// also ignores ShootMinTime here.
							if(GetActualWeaponRecoilEnabled()){								

								if(splineForRecoilPosition.EndState && splineForRecoilRotation.EndState && !GetMeshAnimationPlaying()){

									if(counterBetweenShoots >= GetMinTimeBetweenShoots() || GetGrenadeLauncherSelected()){                                       
                                       if (GetGrenadeLauncherSelected())
                                       {
                                           ShootGrenade("RifleShoot");
                                       }
                                       else
                                       {
										    ShootSimpleBullets("RifleShoot");
                                       }									
									}

									splineForRecoilPosition.Restart();
									splineForRecoilRotation.Restart();
								}

							}
							else{
								// Without recoil, the next shot needs the clip to have stopped and
								// ShootMinTime to have elapsed.
								if(!GetMeshAnimationPlaying()){
									if(counterBetweenShoots >= GetMinTimeBetweenShoots()){											

                                        if (GetGrenadeLauncherSelected())
                                        {
                                            ShootGrenade("RifleShoot 2");
                                        }
                                        else
                                        {
										    ShootSimpleBullets("RifleShoot 2");
									    }
                                    }
								}
							}
							
							counterBetweenShoots += Time.deltaTime;
						}
						else{
							// Releasing the trigger stops the shoot clip and returns to guard.
							if(meshAnimation){
								meshAnimation.Stop();
							}
							weaponState = WeaponState.rifle_guard;
						}
					break;

				case WeaponState.machinegun_guard:
                    if (testing) UnityEngine.Debug.Log("weaponState: machinegun_guard");
					actualAnimationName = MACHINEGUN_NAME;  
					actionSufix = GUARD_ANIMATION_SUFIX;

					if(HideWeaponIfWeNeedAmmo()){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(haveToGoToGuardState){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(shootKeyIsPressed && !GetWeNeedAmmo()){

                        if (GetGrenadeLauncherSelected())
                        {
                            ShootGrenade("machinegun_guard");
                        }
                        else
                        {
						    ShootSimpleBullets("machinegun_guard");
                        }

						weaponState = WeaponState.machinegun_shoot;	
					}
					break;
				case WeaponState.machinegun_shoot:
                    if (testing) UnityEngine.Debug.Log("weaponState: machinegun_shoot");
					finalSpeed = GetShootSpeed();
					actualAnimationName = MACHINEGUN_NAME;
					actionSufix = SHOOT_ANIMATION_SUFIX;

						if(HideWeaponIfWeNeedAmmo()){
							weaponState = WeaponState.leaveWeapon;										
						}
						else if(shootKeyIsPressed && !GetWeNeedAmmo()){
							// The machine gun does not wait for clips or recoil. For example, with
							// ShootMinTime 0.1 at 60 fps it fires about every sixth frame while
							// held.
							if(counterBetweenShoots >= GetMinTimeBetweenShoots()){
                                if (GetGrenadeLauncherSelected())
                                {
                                    ShootGrenade("machinegun_shoot");
                                }
                                else
                                {
								    ShootSimpleBullets("machinegun_shoot");
                                }
							}							
							counterBetweenShoots += Time.deltaTime;
						}
						else{
							if(meshAnimation){
								meshAnimation.Stop();
							}
							weaponState = WeaponState.machinegun_guard;
						}
					break;
				case WeaponState.bazooka_guard:
                    if (testing) UnityEngine.Debug.Log("weaponState: bazooka_guard");
					actualAnimationName = BAZOOKA_NAME; 
					actionSufix = GUARD_ANIMATION_SUFIX;
					if(HideWeaponIfWeNeedAmmo()){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(haveToGoToGuardState){
						weaponState = WeaponState.leaveWeapon;
					}
					else if(shootKeyIsPressed && !GetWeNeedAmmo()){
						// Entering bazooka_shoot clears the missile delay and arms one launch. The
						// Shoot suffix makes this call's Play start the shoot clip.
						counterBeforeShotingMisil = 0.0f;
						misilHasToBeShooted = true;
						actualAnimationName = BAZOOKA_NAME; 
					actionSufix = SHOOT_ANIMATION_SUFIX;
						weaponState = WeaponState.bazooka_shoot;	
					}
					
					break;
				case WeaponState.bazooka_shoot:
                    if (testing) UnityEngine.Debug.Log("weaponState: bazooka_shoot");
					actualAnimationName = BAZOOKA_NAME; 
					actionSufix = SHOOT_ANIMATION_SUFIX;
					if(GetWeNeedAmmo()){
						HideWeapon();
					}

                    // Stays in this state while the bazooka shoot clip plays, which began with the
                    // previous call's Play, and returns to guard when it ends.
                    if (GetMeshAnimationPlaying(MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX + actualAnimationName + actionSufix))
                    {
						// Fires the missile once, 0.35 seconds into the clip. After that the clip
						// runs at ShootSpeed.
						if(counterBeforeShotingMisil>0.35f){
							if(misilHasToBeShooted){
								misilHasToBeShooted = false;								
								ShootMisil();
							}						
							finalSpeed = GetShootSpeed();
						}
						counterBeforeShotingMisil += Time.deltaTime;
					}
					else{
						if(meshAnimation){
								meshAnimation.Stop();
							}
						weaponState = WeaponState.bazooka_guard;
					}
					break;
			}
			// For example, rifle_guard gives "Weapon_RifleGuard" and bazooka_shoot gives
			// "Weapon_BazookaShoot".
			string animationName = MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX + actualAnimationName + actionSufix;
			
			// The bazooka shoot clip stops playing once the selection has moved to another weapon
			// type.
			bool repositionAnimationsToOriginal = WeaponPosition.y < weaponBasePositionY - 1.0f  || !GetCameraInZeroPosition() || (animationName == MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX + BAZOOKA_NAME + SHOOT_ANIMATION_SUFIX && !(GetActualWeapon().weaponType == GenericWeapon.WeaponType.bazooka));
            // The forced call from SetSelectedWeapon refreshes renderers instead of considering
            // the Weapon_All reset.
            if (force)
            {
                EnableOrDisableRenderers();
            }
			else if(repositionAnimationsToOriginal || justEnabled)
			{
				justEnabled = false;
				// Used while the weapon is more than 1 unit below its base, the camera is off its
				// zero pose, or right after OnEnable.
				animationName = MAIN_CHARACTER_WEAPONS_ANIMATION_ALL;							      
			}	
				
		
			if(meshAnimation){
				// Indexes the clip by name, so the Animation must contain a clip with every name
				// this method can build.
				meshAnimation[animationName].speed = finalSpeed;
            	meshAnimation.Play(animationName);
				meshAnimation.Stop(MAIN_CHARACTER_WEAPONS_ANIMATION_PREFIX + RIFLE_NAME + GUARD_ANIMATION_SUFIX);
			}
		}

		

		
		
		//// third person camera
		private void LoadThirdPersonCamera(){

			// ANIMATION
			downPartAnimationName = ANIMATION_IDLE_NORMAL;
			// Both layers start idle until the first UpdateThirdPersonCamera call.
			upPartAnimationName = ANIMATION_IDLE_NORMAL;
			// An optional child named ThirdPersonCharacter switches the whole class into
			// third-person behavior through ThirdPersonCameraEnabled.
			ThirdPersonCharacter = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "ThirdPersonCharacter");

            if (ThirdPersonCharacter)
            {
				ThirdPersonCharacterModel = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(ThirdPersonCharacter, "Model");

                ThirdPersonCharacter.gameObject.AddComponent<AnimatedModelEventReceiver>();

				thirdPersonAnimator = ThirdPersonCharacter.GetComponent<Animator>();
				
				// Child rigid bodies of the model are deactivated at load.
				RALNEVAN.Basics.BasicFunctions.DesactivateChildsRigidBody(ThirdPersonCharacter.transform);
			}
		}

		private bool GetWeaponInHands(){
			return true;
		}
	
		/// <summary>
		/// These predicates read the controller's last movement vector: x for strafing, y for
		/// forward and backward. Running means y at or above 0.5, so 0.3 walks and 0.7 runs.
		/// </summary>
		private bool GetMovingStrafeLeft(){
			return (characterController.LastMovementVector.x < 0.0f);
		}
	
		private bool GetMovingStrafeRight(){
			return (characterController.LastMovementVector.x > 0.0f);
		}
	
		private bool GetMovingForward(){
			return (characterController.LastMovementVector.y > 0.0f);
		}
	
		private bool GetMovingBackward(){
			return (characterController.LastMovementVector.y < 0.0f);
		}
	
		private bool GetRunning(){
			return (characterController.LastMovementVector.y >= 0.5f);
		}
	
		/// <summary>
		/// Hides the model while dead. Otherwise it rebuilds both layer names from movement and
		/// weapon, and later checks overwrite earlier ones: moving diagonally forward-left shows
		/// the forward walk, not the strafe.
		/// </summary>
		private void UpdateThirdPersonCamera(){

			if(ThirdPersonCharacter){

                if (GetDeadState())
                {
                    ThirdPersonCharacter.gameObject.SetActive(false);
                }
                else
                {
					ThirdPersonCharacter.gameObject.SetActive(true);

					downPartAnimationName = ANIMATION_IDLE_NORMAL;
					upPartAnimationName = ANIMATION_IDLE_NORMAL;

					// LOWER PART OF THE BODY
                    if (GetMovingStrafeLeft())
                    {
						SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_WALKING_LEFT_NORMAL);				
					}
                    if (GetMovingStrafeRight())
                    {
						SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_WALKING_RIGHT_NORMAL);				
					}
                    
                    if (GetRunning())
                    {
						SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_RUNNING_FORWARD_NORMAL);				
					}else if (GetMovingForward())
                    {
						SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_WALKING_FORWARD_NORMAL);				
					}

                    if (GetMovingBackward())
                    {
						SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_WALKING_BACKWARD_NORMAL);				
					}
					// UPPER PART OF THE BODY
					
					switch(GetActualWeapon().weaponType){
						// The upper body picks a pose per weapon type; shotgun, rifle, machine gun
						// and grenade launcher share RifleArmed.
						case GenericWeapon.WeaponType.basicGun:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_PISTOL_ARMED);						
							break;
						case GenericWeapon.WeaponType.shotgun:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RIFLE_ARMED);						
							break;
						case GenericWeapon.WeaponType.rifle:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RIFLE_ARMED);						
							break;
						case GenericWeapon.WeaponType.machinegun:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RIFLE_ARMED);						
							break;
						case GenericWeapon.WeaponType.grenadeLauncher:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RIFLE_ARMED);						
							break;
						case GenericWeapon.WeaponType.bazooka:
							SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_BAZOOKA_ARMED);						
							break;
						// Unarmed, the upper body follows the legs: running when running, idle
						// otherwise.
						case GenericWeapon.WeaponType.noWeapon:
							
							if(GetRunning()){
								SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RUNNING_FORWARD_NORMAL);		
							}
							else{
								SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_IDLE_NORMAL);								
							}


							break;
					}
					
					HandleAnimations();
				}
			}
		}
		
		/// ------- SPINE REGION

        void LateUpdate(){


            // Runs after the frame's animation, so CheckSpineIK's rotation is applied on top of
            // the pose the Animator just set.
            if (ThirdPersonCameraEnabled)
            {
                CheckSpineIK();
            }
			
			
		}


        /// <summary>
        /// Selects which local axis of MainSpine receives the camera pitch.
        /// </summary>
        public enum cMainSpineRotationType { X,Y,Z };

		public cMainSpineRotationType MainSpineRotationType = cMainSpineRotationType.Z;
		Vector3 MainSpineRotation = Vector3.zero;

		/// <summary>
		/// Applies negated camera pitch plus a movement offset on one axis. For example, Z axis,
		/// pitch 20, strafing with spineFixForLateral 10 gives Rotate(0,0,-10). The axes not
		/// selected keep their earlier values in MainSpineRotation.
		/// </summary>
		void CheckSpineIK(){
            // MOVEMENT CONTROL + ANIMATION

            if (GetDeadState() == false && AIEnabled == false && MainSpine)
            {
				if( MainSpineRotationType == cMainSpineRotationType.X ){
					MainSpineRotation.x  = -characterController.GetMouseLook().CameraRotation.x;
				}
				if( MainSpineRotationType == cMainSpineRotationType.Y ){
					MainSpineRotation.y  = -characterController.GetMouseLook().CameraRotation.x;
				}
				if( MainSpineRotationType == cMainSpineRotationType.Z ){
					MainSpineRotation.z  = -characterController.GetMouseLook().CameraRotation.x;
				}					
			
				Vector3 finalRotation = MainSpineRotation;
			
				float finalForward = spineFixForForward;

				bool backwardWithWeapon = GetWeaponInHands() && (GetMovingBackward() || GetMovingBackward());
				if(backwardWithWeapon){
					finalForward = spineFixForForward;		
				}
				else if(GetMovingStrafeLeft() || GetMovingStrafeRight() ){
					finalForward = spineFixForLateral;						
				}
				else if(GetRunning()){
					finalForward = spineFixForRunning;
				}
				
				if( MainSpineRotationType == cMainSpineRotationType.X ){
					finalRotation.x  += finalForward;
				}
				if( MainSpineRotationType == cMainSpineRotationType.Y ){
					finalRotation.y  += finalForward;
				}
				if( MainSpineRotationType == cMainSpineRotationType.Z ){
					finalRotation.z  += finalForward;
				}	
				MainSpine.Rotate(finalRotation);
            }

        }		

		/// <summary>
		/// Layer indexes other than 0 and 1 are ignored.
		/// </summary>
		private void SetAnimationNameByLayer(int layer, string name){

			switch(layer){
				case DOWN_PART_LAYER:							
					downPartAnimationName = name;										
					break;
				case UP_PART_LAYER:										
					upPartAnimationName = name;										
					break;	
			}
		}
	
		/// <summary>
		/// Passed to every CrossFade as the normalized transition length and the normalized start
		/// offset.
		/// </summary>
		float transitionDuration = 0.1f;							
		float normalizedTime = 1.0f;								

		float animationSpeed = 1.0f;

		/// <summary>
		/// Copied to the Animator speed on every HandleAnimations call.
		/// </summary>
		public float AnimationSpeed{
			get{ return animationSpeed;}
			set {animationSpeed = value;}
		}


		/// <summary>
		/// While dead and off screen, the Animator keeps animating as long as the counter lasts (4
		/// frames the first time). Any other frame resets the counter to 1 and culls completely.
		/// </summary>
		private void HandleCulling(){

			if(actorAlwaysVissibleRenderer){ 
				if(ThirdPersonCharacterModel){
	               
	                if (GetDeadState() && !ThirdPersonCharacterModel.GetComponent<Renderer>().isVisible && cullingProtectionCounter>0 )
	                {
						cullingProtectionCounter--;
				        thirdPersonAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
	                }
	                else
	                {
						cullingProtectionCounter = 1;
	                    thirdPersonAnimator.cullingMode = AnimatorCullingMode.CullCompletely;
	                }
				}
			}
		}
		
		/// <summary>
		/// Override order matters: hit reaction, then jump, then attack, and falling last replaces
		/// both layers.
		/// </summary>
		private void HandleAnimations(){

			thirdPersonAnimator.applyRootMotion = false;

			thirdPersonAnimator.enabled = !GetDeadState();


			HandleCulling();
	        thirdPersonAnimator.speed = animationSpeed;

			if(receivingShoot){
				SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_RECEIVING_HIT);			
			}
			if(characterController.IsJumping){
				SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_FALLING);			
			}

				if(doingAnAttack){
					switch(strikeAnimationIndex){
						case 0: SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_ATTACK_1); break;
						case 1: SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_ATTACK_2); break;
						case 2: SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_ATTACK_3); break;
					}
				}
            if (GetFalling())
            {
				SetAnimationNameByLayer(DOWN_PART_LAYER,ANIMATION_FALLING);
				SetAnimationNameByLayer(UP_PART_LAYER,ANIMATION_FALLING);
			}

			
			AnimatorStateInfo stateInfo1 = thirdPersonAnimator.GetCurrentAnimatorStateInfo(DOWN_PART_LAYER);
			// The lower layer cross-fades only when not already in that state and not
			// mid-transition, so the clip is not restarted every frame.
			if(!thirdPersonAnimator.IsInTransition (DOWN_PART_LAYER) )
			{
				if (alwaysPlayAnimations)
				{
					thirdPersonAnimator.Play(upPartAnimationName, DOWN_PART_LAYER);
				}
				else
				{
					
					if(!stateInfo1.IsName(downPartAnimationName))
					{
						thirdPersonAnimator.CrossFade(downPartAnimationName, transitionDuration, DOWN_PART_LAYER , normalizedTime);
					}				
					
				}
			}
			
			
			AnimatorStateInfo stateInfo2 = thirdPersonAnimator.GetCurrentAnimatorStateInfo(UP_PART_LAYER);
			bool layerEnabled = true;
			if(layerEnabled || alwaysPlayAnimations || doingAnAttack || receivingShoot)
			{							

				// Clears the one-shot attack and hit flags once the upper state is past 99%, so
				// the next frame returns to the movement or weapon pose.
				if(stateInfo2.normalizedTime > 0.99f)
				{
					doingAnAttack = false;
					receivingShoot = false;
				}
				thirdPersonAnimator.Play(upPartAnimationName, UP_PART_LAYER);
			}
			else if(!thirdPersonAnimator.IsInTransition (UP_PART_LAYER) )
			{
				if(!stateInfo2.IsName(upPartAnimationName))
				{
					thirdPersonAnimator.CrossFade(upPartAnimationName, transitionDuration, UP_PART_LAYER , normalizedTime);
				}
			}
		}
	
		/// <summary>
		/// Clears the base meshes so only the instantiated weapon models show. It then builds
		/// weaponPrefabList from PlayerPrefs slots 0 to 5 and appends the last entry of
		/// weaponsAllList.
		/// </summary>
		private void CreateWeapons(){		
			
			// DISABLE MESHES TO INSTANCIATE WEAPONS
			WeaponBase_BasicGun.GetComponent<MeshFilter>().sharedMesh = null;
			WeaponBase_ShotGun.GetComponent<MeshFilter>().sharedMesh = null;
			WeaponBase_Rifle.GetComponent<SkinnedMeshRenderer>().sharedMesh = null;
			WeaponBase_MachineGun.GetComponent<SkinnedMeshRenderer>().sharedMesh = null;
			WeaponBase_Bazooka.GetComponent<SkinnedMeshRenderer>().sharedMesh = null;


            Transform rifleTypeTransform = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "RifleType_Container");
            Transform machineGunTypeTransform = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "MachineGunType_Container");
            Transform bazookaTypeTransform = RALNEVAN.Basics.BasicFunctions.GetTransformInChildsByName(transform, "BazookaType_Container");

			if(weaponsAllList.Count>0){
				// WE CLEAR REALLY FAST...
				weaponPrefabList.Clear();
				for(int i = 0; i < 6; i++){
					// A missing key gives -1 and skips the slot. For example, slots [2, -1, 5]
					// with 8 weapons give prefabs all[2], all[5], all[7]. A stored index at or
					// beyond the list size throws.
					int w = PlayerPrefs.GetInt("SelectedWeapon" + i , -1);
					if(w > -1){
						weaponPrefabList.Add(weaponsAllList[w]);
					}
				}
				weaponPrefabList.Add(weaponsAllList[weaponsAllList.Count-1]);
			}
			
			for(int i = 0; i < weaponPrefabList.Count; i++){
				GenericWeapon gw = (GenericWeapon) Instantiate(weaponPrefabList[i]);
				gw.name = weaponPrefabList[i].name;
				
				switch(gw.weaponType){
					case GenericWeapon.WeaponType.basicGun:
						gw.transform.parent = WeaponBase_BasicGun.transform;
						break;
					case GenericWeapon.WeaponType.shotgun:
						gw.transform.parent = WeaponBase_ShotGun.transform;
						break;
					case GenericWeapon.WeaponType.rifle:
						gw.transform.parent = rifleTypeTransform;
						break;
					case GenericWeapon.WeaponType.grenadeLauncher:
						gw.transform.parent = rifleTypeTransform;
						break;
					case GenericWeapon.WeaponType.noWeapon:
						gw.transform.parent = rifleTypeTransform;
						break;
					case GenericWeapon.WeaponType.machinegun:
						gw.transform.parent = machineGunTypeTransform;
						break;
					case GenericWeapon.WeaponType.bazooka:
						gw.transform.parent = bazookaTypeTransform;
						break;
				}
				// Local scale, position and rotation are reset so each weapon sits at its
				// container's origin.
				gw.transform.localScale = Vector3.one;
				gw.transform.localPosition = Vector3.zero;
				gw.transform.localRotation = Quaternion.identity;
				weaponList.Add(gw);
			}


		}

		
		private void HandleSpotlight(){
			
			// Pressing E or releasing the SpotLight button toggles the light.
			if(Input.GetKeyDown(KeyCode.E) || RALNEVANCrossPlatformInputManager.GetButtonUp("SpotLight")){
				SetSpotLightState(!spotlight.enabled);
			}
		}
	
		public void SetSpotLightState(bool sps){
			spotlight.enabled = sps;
		}

		/// <summary>
		/// Toggled by Q or BulletTime. Bullet time halves timeScale and drains 50 per second of
		/// scaled time, so a full pool lasts 2 scaled seconds (4 real). Refilling starts 9 scaled
		/// seconds after it ends, at 20 per second, 5 seconds from empty.
		/// </summary>
		private void HandleBulletTime(){
			
			if(Input.GetKeyDown(KeyCode.Q) || RALNEVANCrossPlatformInputManager.GetButtonUp("BulletTime")){
				bulletTimeEnabled = !bulletTimeEnabled;
			}

			float timeScale = 1.0f;
			if(bulletTimePower <= 0.0f)
            {
				bulletTimePower = 0.0f;		
				// An empty pool forces bullet time off, as does dying in the next check.
				bulletTimeEnabled = false;
			}

			if(GetDeadState()){
				bulletTimeEnabled = false;
			}

			if(bulletTimeEnabled)
            {
				timeScale = 0.5f;
				bulletTimePower -= 50.0f * Time.deltaTime;
				timeBeforeReloadingBulletTime = 9.0f;
			}else{

				if(timeBeforeReloadingBulletTime <= 0.0f)
                {
					timeBeforeReloadingBulletTime = 0.0f;
					bulletTimePower += 20.0f * Time.deltaTime;
					if(bulletTimePower > 100.0f){
						bulletTimePower = 100.0f;
					}
				}
				timeBeforeReloadingBulletTime -= Time.deltaTime;
			}
			
			// Written every unpaused frame, so any other timeScale change is overwritten. Scaling
			// fixedDeltaTime keeps the number of physics steps per real second the same, for
			// example 0.01 at scale 0.5.
			Time.timeScale = timeScale;
			Time.fixedDeltaTime = 0.02F * Time.timeScale;
			
		}
	
		public bool GetBulletTimeEnabled(){
			return bulletTimeEnabled;
		}

		public float GetBulletTimePower(){
            return bulletTimePower;
		}
	
		/// <summary>
		/// Every pooled missile starts inactive under the _MISILS container. ShootMisil picks the
		/// first one that reports it is not working.
		/// </summary>
		private void CreateMisils(){
			for(int i = 0; i < GenericMisil.MAX_MISIL_NUMBER; i++){
				GameObject g = (GameObject)Instantiate(genericMisil);
				g.transform.parent = misilsContainer.transform;
				g.SetActive(false);
				g.name = genericMisil.name;
				misilList.Add(g);
			}
		}

		/// <summary>
		/// If the selected weapon was empty before the reload, the weapon is down, so the take
		/// sequence restarts to raise it again.
		/// </summary>
		public void ReloadAllWeapons(){

            BasicFunctions.ShowBasicMessage("ALL WEAPONS REALOADED!", 2.0f);
            bool needsToGoIdle = GetWeNeedAmmo();

			for(int i = 0; i < weaponList.Count; i++){
				weaponList[i].Reload();
			}

            if (needsToGoIdle)
            {
				GoToActualGuardAnimation();
				weaponState = WeaponState.takeWeapon;
			}
		}



		/// <summary>
		/// Each of these reloads refills only weapons whose type matches exactly; this one covers
		/// rifle only, not grenade launcher.
		/// </summary>
		public void ReloadAKTypeWeapons(){
			BasicFunctions.ShowBasicMessage("RIFLE TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.rifle){
					weaponList[i].Reload();
				}
			}
		}

        public void ReloadGrenadeLauncherTypeWeapons()
        {
            BasicFunctions.ShowBasicMessage("GRENADE LAUNCHER TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
                if (weaponList[i].weaponType == GenericWeapon.WeaponType.grenadeLauncher)
                {
                    weaponList[i].Reload();
                }
            }
        }

		public void ReloadBasicGunTypeWeapons(){
			BasicFunctions.ShowBasicMessage("BASIC GUN TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.basicGun){
					weaponList[i].Reload();
				}
			}
		}

		public void ReloadShotGunTypeWeapons(){
			BasicFunctions.ShowBasicMessage("SHOTGUN TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.shotgun){
					weaponList[i].Reload();
				}
			}
		}

		public void ReloadMachineGunTypeWeapons(){

			BasicFunctions.ShowBasicMessage("MACHINEGUN TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.machinegun){
					weaponList[i].Reload();
				}
			}
		}
	

		public void ReloadBazookaTypeWeapons(){
			BasicFunctions.ShowBasicMessage("BAZOOKA TYPE REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.bazooka){
					weaponList[i].Reload();
				}
			}
		}
	

		/// <summary>
		/// Adds a single round to each bazooka through ReloadOne.
		/// </summary>
		public void AddANewMisilToBazookaTypeWeapons(){
			BasicFunctions.ShowBasicMessage("NEW MISIL REALOADED!", 2.0f);
            for (int i = 0; i < weaponList.Count; i++)
            {
				if(weaponList[i].weaponType == GenericWeapon.WeaponType.bazooka){
					weaponList[i].ReloadOne();
				}
			}
		}		
		
		private string GetSelectedWeaponName(){
			return weaponList[selectedWeapon].weaponName;
		}

		/// <summary>
		/// On a change, jumps to takeWeapon and runs one forced state update to refresh renderers.
		/// The bullet count is written in both cases.
		/// </summary>
		public void SetSelectedWeapon(int weapon, int actualBullets){
            if (weapon != selectedWeapon)
            {
				selectedWeapon = weapon;				
				weaponState = WeaponState.takeWeapon;
				UpdateWeaponStates(true);
			}
			
			weaponList[selectedWeapon].ActualBullets = actualBullets;
		}

		public int GetSelectedWeapon(){
			return selectedWeapon;
		}
		
		private bool GetWeNeedAmmo(){
			return weaponList[selectedWeapon].GetWeNeedAmmo();
		}
	
		/// <summary>
		/// After the decrement, an empty weapon triggers TryToChangeWeapon and the ammo message.
		/// </summary>
		private void DecreaseActualWeaponActualBullets(string zone){
			weaponList[selectedWeapon].DecreaseActualWeaponActualBullets("DecreaseActualWeaponActualBullets in " + zone);
			TestIfWeHaveAmmoToShowTheMessage();
		}

		public bool GetActualWeaponIsAWeapon(){
			return (weaponList[selectedWeapon].weaponType != GenericWeapon.WeaponType.noWeapon);
		}

		public int GetActualWeaponActualBullets(){
            return weaponList[selectedWeapon].ActualBullets;
		}
	
		public int GetActualWeaponBulletsPerShoot(){
			return weaponList[selectedWeapon].BulletsPerShoot;
		}

		public int GetActualWeaponMaxBullets(){
            return weaponList[selectedWeapon].MaxBullets;
		}

		private float GetActualWeaponDamage(){
			return weaponList[selectedWeapon].Damage;
		}

		public bool GetActualWeaponRecoilEnabled(){
			return weaponList[selectedWeapon].RecoilEnabled;
		}

		public float GetActualWeaponRecoilSpeed(){
			return weaponList[selectedWeapon].RecoilSpeed;
		}	

		public Transform GetActualWeaponLaunchZone()
        {
			return weaponList[selectedWeapon].LaunchZone;
		}
	
		private float GetSelectedWeaponFov(){
			return weaponList[selectedWeapon].aimFOV;
		}
	
		private GenericWeapon GetActualWeapon(){
            return weaponList[selectedWeapon];
		}

		public float GetActualWeaponDispersion(){
			return weaponList[selectedWeapon].Dispersion;
		}
		
		private float GetMinTimeBetweenShoots(){
			return weaponList[selectedWeapon].ShootMinTime;
		}
	
		private float GetShootSpeed(){
			return weaponList[selectedWeapon].ShootSpeed;
		}

		/// <summary>
		/// Steps forward up to twice the list length and stops at the first weapon with ammo (tries
		/// = 9999 ends the loop). If none has ammo, the selection is restored. For example, index 0
		/// empty, 1 empty, 2 loaded selects 2.
		/// </summary>
		private void TryToChangeWeapon(){

			int previusWeapon = selectedWeapon;
			int tries = 0;

			while(tries < 2*weaponList.Count)
            {
				tries++;

				selectedWeapon++;
                if (selectedWeapon > weaponList.Count - 1)
                {
                    selectedWeapon = 0;
                }

                if (GetWeNeedAmmo() == false)
                {
					tries = 9999;
				}
			}

            if (GetWeNeedAmmo())
            {
				selectedWeapon = previusWeapon;					
			}

			// Forces a lower-and-raise cycle even when the selection did not change.
			haveToGoToGuardState = true;		
			weaponState = WeaponState.leaveWeapon;
		}


		private void TestIfWeHaveAmmoToShowTheMessage(){
            if (GetWeNeedAmmo())
            {
				TryToChangeWeapon();
				BasicFunctions.ShowBasicMessage("YOU NEED AMMO!", 2.0f);				
			}
		}
	
		/// <summary>
		/// Uses the first missile that is not working. Ammo is decremented whether or not a free
		/// missile was found.
		/// </summary>
		private void ShootMisil(){

			lastTimeShootCounter = 2.0f;
			PlayWeaponShootSound();
			GameObject gMisil = null;
			for(int i = 0; i < misilList.Count; i++){
                if (!misilList[i].GetComponent<GenericMisil>().GetIsWorking())
                {
					gMisil = misilList[i];
					break;
				}
			}

            if (gMisil != null)
            {
				ShowLight(0.25f);
				gMisil.SetActive(true);
				// The missile spawns 0.5 units ahead of the launch zone, along its forward
				// direction.
				gMisil.GetComponent<GenericMisil>().ThrowMisil(this
                    ,GetActualWeapon()
					,GetActualWeaponLaunchZone().transform.position + 0.5f* GetActualWeaponLaunchZone().transform.forward
					,GetActualWeaponLaunchZone().transform.rotation
					,GetActualWeaponLaunchZone().transform.forward);
			}
	
			DecreaseActualWeaponActualBullets("ShootMisil");
		}

		private void CreatePhyGrenades(){
			
			GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_PHY_GRENADES");			
			// A pool of 9 grenades, reused in ring order by ShootNewPhyGrenade.
			for(int i = 0; i < 9; i++){
				GenericPhyGrenade gb = ((GameObject)Instantiate(genericGrenade)).GetComponent<GenericPhyGrenade>();
				gb.name = genericGrenade.name;
				gb.transform.parent = container.transform;
				gb.gameObject.SetActive(false);
				phyGrenadeList.Add(gb);
			}
		
		}
		
		/// <summary>
		/// Launches the next grenades in ring order, reusing one even if it is still active. For
		/// example, at index 8 of 9, a two-grenade shot uses 8 and 0 and leaves the index at 1.
		/// </summary>
		private void ShootNewPhyGrenade(MainCharacter shooter,int numberOfGrenadesOfTheShoot, string zone){
			
			
			for(int i = 0; i < numberOfGrenadesOfTheShoot; i++)
            {
				GenericPhyGrenade gb = phyGrenadeList[actualPhyGrenadeIndex];
                if (gb && gb.gameObject)
                {
					gb.gameObject.SetActive(true);
					gb.LaunchGrenade(this, GetActualWeapon());
				}else{					
					print("NOTE -> phy grenade already destroyed -> actualPhyGrenadeIndex: " + actualPhyGrenadeIndex);
				}
				actualPhyGrenadeIndex++;
				if(actualPhyGrenadeIndex >= phyGrenadeList.Count){
					actualPhyGrenadeIndex = 0;
				}
			}
		}

		

		private void CreatePhyBullets(){
			
			GameObject container = RALNEVAN.Basics.BasicFunctions.CreateContainerIfNotExists("_PHY_BULLETS");			
			// A pool of 40 bullets, reused in ring order by ShootSimpleBullets.
			for(int i = 0; i < 40; i++){
				GenericPhyBullet gb = ((GameObject)Instantiate(genericBullet)).GetComponent<GenericPhyBullet>();
				gb.name = genericBullet.name;
				gb.transform.parent = container.transform;
				gb.gameObject.SetActive(false);
				phyBulletList.Add(gb);
			}
		
		}


        /// <summary>
        /// Surfaces with a DecalAndParticleType component get a typed particle. Every other surface
        /// gets a spark and a decal, each only if its handler exists.
        /// </summary>
        public void CatchBulletHit(RaycastHit hit)
        {
            if (hit.collider.gameObject.GetComponent<DecalAndParticleType>())
            {
                if (ParticleHandler.Singleton)
                {
                    ParticleHandler.Singleton.AddParticle(hit);
                }
            }
            else
            {
                if (ParticleHandler.Singleton)
                {					
                    ParticleHandler.Singleton.NewSpark(hit.point, hit.normal);
                }

                if (DecalHandler.Singleton)
                {
                    DecalHandler.Singleton.AddDecal(hit);
                }
            }
        }

        /// <summary>
        /// Uses BulletsPerShoot grenades but one ammo decrement per shot, and resets the fire-rate
        /// counter.
        /// </summary>
        private void ShootGrenade(string zone)
        {

			lastTimeShootCounter = 2.0f;

			counterBetweenShoots = 0.0f;
			int numberOfBulletsWeNeedThisTime = GetActualWeaponBulletsPerShoot();		
			PlayWeaponShootSound();
			ShowLight(0.05f);			
            ShootNewPhyGrenade(this, numberOfBulletsWeNeedThisTime, zone);
			
			DecreaseActualWeaponActualBullets("ShootGrenade");
		}
        
		/// <summary>
		/// Each bullet lives 4 s. Ammo is reduced once per shot, not once per pellet.
		/// </summary>
		private void ShootSimpleBullets(string zone){

			lastTimeShootCounter = 2.0f;

			counterBetweenShoots = 0.0f;
			int numberOfBulletsWeNeedThisTime = GetActualWeaponBulletsPerShoot();		
			PlayWeaponShootSound();
			ShowLight(0.05f);			
			// Bullets are taken in ring order. For example, with index 38 of 40, a 5-pellet shot
			// uses 38, 39, 0, 1 and 2.
			for(int i = 0; i < numberOfBulletsWeNeedThisTime; i++)
            {
				GenericPhyBullet gb = phyBulletList[actualPhyBulletIndex];
                if (gb && gb.gameObject)
                {
					gb.gameObject.SetActive(true);
					gb.ShootBullet(this, GetActualWeapon()
                            , 4.0f
                            , GetActualWeaponDispersion()
                            , GetActualWeaponLaunchZone().rotation);
				}else{					
					print("NOTE -> phy bullet already destroyed -> actualPhyBulletIndex: " + actualPhyBulletIndex);
				}
				actualPhyBulletIndex++;
				if(actualPhyBulletIndex >= phyBulletList.Count){
					actualPhyBulletIndex = 0;
				}
			}
			
			DecreaseActualWeaponActualBullets("ShootSimpleBullets in " + zone);
		}
	
		// -->> MAIN METHODS	
		void Start(){
			// Singleton is set before Load so anything reached during setup can already use it.
			Singleton = this;
            Load();
		}

		/// <summary>
		/// Order matters: containers before missiles, named lookups before weapons and mesh
		/// handling, and third-person lookup before DisableAllShadows, which checks it.
		/// LoadProtections needs the spotlight found earlier.
		/// </summary>
		public void Load(){


			if(needsToBeLoaded == false){
				return;
			}
			
			needsToBeLoaded = false;
			
			basePosition = transform.position;
			baseRotation = transform.rotation;
			CreateContainers();
			FindSomeImportantObjects();
			CreateCameraAndOthersSpline();
			CreateWeapons();
			CreateMisils();
            CreatePhyGrenades();
			CreatePhyBullets();
			LoadThirdPersonCamera();
			DisableAllShadows(transform);
			LoadMainMeshMovementHandle();
			LoadProtections();
		}

        /// <summary>
        /// Order matters: aim and selection run before the state machine, UpdateDead before the
        /// camera pose that uses its offsets, and the timers after the states that read them.
        /// </summary>
        protected override void UpdateExtended(){

			UpdateInputVariables();

 
			// Pause freezes time and skips all gameplay updates; only the input settings are still
			// copied.
			if(GenericSceneConfiguration.PAUSE_MODE){
				Time.timeScale = 0.0f;
   				Time.fixedDeltaTime = 0.02F * Time.timeScale;
	
			}
			else{
				HandleCursor();
				HandleSpotlight();
				HandleBulletTime();
				HandleWeaponSelection();
				HandleWeaponAim();
				UpdateWeaponStates(false);
				HandleMainMeshMovement();
				UpdateLights();		
				TestIfPostProcessAreAsignedToCamera();
				UpdateDead();
				UpdateCameraAndOthers();				
				UpdateMainMeshLocalPosition();
				UpdateThirdPersonCamera();


				UpdateTimers();
				UpdateProtections();
				UpdateDebug();
			}
		}
	
		/// <summary>
		/// Per-family guard and shoot states plus the shared lowering (leaveWeapon) and raising
		/// (takeWeapon) states.
		/// </summary>
		private enum WeaponState{			
			leaveWeapon,
			takeWeapon,
			rifle_guard,
			RifleShoot,
			machinegun_guard,
			machinegun_shoot,
			bazooka_guard,
			bazooka_shoot
		};
	}


}
