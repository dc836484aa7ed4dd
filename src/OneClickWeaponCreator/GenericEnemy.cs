/*
 * Drives a self-contained enemy with a float life, a NavMeshAgent and either a legacy Animation or
 * a Mecanim Animator. Each Update first enables or disables the agent and controller from
 * deadState, then picks a target: a decoy, the player, a general target while its timer runs, or a
 * random wander point when the player is dead or missing. The current state then sets the speed,
 * the target distance picks the next state, and that state's animation plays. Damage reaching
 * GetShootedExtended lowers life by damage over resistance and calls Kill at zero, which updates
 * BasicCounters and the stored coin total once per death; Resurrect undoes the death. Protected
 * virtual hooks let subclasses add behaviour at start, on a shot, on kill, on resurrect, and in
 * the per-frame state and sound steps.
 */
using UnityEngine;
using System.Collections.Generic;
using RALNEVAN.Basics;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class GenericEnemy : GenericEnemyBase
    {
        /// <summary>
        /// Min and max for the random speed factor drawn at Start and on each Resurrect; the
        /// default (1,1) gives a factor of exactly 1.
        /// </summary>
        public Vector2 agentSpeedMultiplierRange = Vector2.one;
        public string hudName = "GENERIC ENEMY";

        float life = 100.0f;
        float agentSpeedMultiplier = 1.0f;
        NavMeshAgent meshAgent;
        Vector3 actualTarget = new Vector3(-14, 3.0f, -5);
        /// <summary>
        /// Set by SetGeneralTarget; used in place of the player while timerBeforeTakePlayerAsTarget
        /// is above zero, otherwise ignored.
        /// </summary>
        bool hasGeneralTarget;
        Vector3 generalTarget = new Vector3(0,0,0);
        float deadTime = 0.0f;
        /// <summary>
        /// Separate from life: GetDead reads life, while deadState marks that Kill has run and
        /// gates Kill and Resurrect so each acts once.
        /// </summary>
        bool deadState;
        protected int animationSpeed = 1;               
        protected Animation actualLegacyAnimation;
        protected Animator actualMecanimAnimator;
        List<string> animationNameList = new List<string>();
        public bool changeColorToShowStates = false;
        Color baseColor = Color.white;
        float timerChangingColor = 0.0f;
        /// <summary>
        /// Counts down in UpdateTimers; while positive, the enemy heads to generalTarget instead of
        /// the player or a decoy.
        /// </summary>
        float timerBeforeTakePlayerAsTarget = 0.0f;
        float timeBetweenRandomTargets = 0.0f;
        CharacterState characterState = CharacterState.stopped;
        
        /// <summary>
        /// Member order fixes the integer values used to index animationNameList, e.g. running is 4
        /// and maps to "Run".
        /// </summary>
        protected enum CharacterState
        {
            walking = 0,
            attack_1,
            shooted_1,
            shooted_2,
            running,
            stopped,
        }

        /// <summary>
        /// When set, automatic state selection, target choice, and agent and controller toggling
        /// are all skipped.
        /// </summary>
        [HideInInspector]
        public bool manualEnemy = false;
        /// <summary>
        /// Static enemies stay in the stopped state and never get a destination.
        /// </summary>
        public bool staticEnemy = false;
        /// <summary>
        /// Divides incoming damage: with resistance 2, a 40 hit removes 20 life.
        /// </summary>
        public float resistance = 1.0f;
        public bool showDebug = false;
        CharacterController characterController;
        protected Vector3 basePosition = Vector3.zero;
        protected Vector3 baseLocalPosition = Vector3.zero;
        protected bool enemyStatesAllowed = true;
        GenericIndicator genericIndicator;

        /// <summary>
        /// Chooses the next state from the distance to actualTarget. Within the agent's
        /// stoppingDistance (set to 2 each frame) it attacks, up to 10 units it walks, up to
        /// detectionDistance it runs, and beyond that it stops. For example, at distance 7 it
        /// walks, and at 25 with detectionDistance 30 it runs.
        /// </summary>
        void HandleLogicalStates()
        {
            //No handling for manual enemy
            if(manualEnemy) { return; }

            //handle by distances
            if(staticEnemy)
            {
                characterState = CharacterState.stopped;
            }
            else
            {
                float actualDistance = Vector3.Distance(actualTarget, transform.position);
                // Within stopping range it attacks only a living player.
                if (actualDistance <= meshAgent.stoppingDistance)
                {
                    if(MainCharacter.Singleton && !MainCharacter.Singleton.GetDeadState()) { characterState = CharacterState.attack_1; }
                    else { characterState = CharacterState.stopped; }                    
                }
                else
                    if (actualDistance <= 10.0f)
                    {  characterState = CharacterState.walking;  }
                    else
                        if (actualDistance <= detectionDistance)
                        {  characterState = CharacterState.running; }
                        else { characterState = CharacterState.stopped; }
            }
        }

        /// <summary>
        /// Picks a point up to 20 units away on x and z. The integer Random.Range overload excludes
        /// the max, so offsets run from -20 to 19 and the next wait is 4 to 19 whole seconds.
        /// </summary>
        void GenerateNewRandomTarget()
        {
            if(timeBetweenRandomTargets <= 0.0f)
            {
                timeBetweenRandomTargets = Random.Range(4, 20);

                Vector3 n = transform.position;
                n.x += (Random.Range(-20, 20));
                n.z += (Random.Range(-20, 20));

                NewTarget(n, "GenerateNewRandomTarget");
            }
        }

        /// <summary>
        /// Ignored while the agent is disabled or the enemy is dead. The height is flattened to the
        /// enemy's own y, so distance checks against the target measure only the horizontal gap.
        /// </summary>
        public void NewTarget(Vector3 t, string zone)
        {            
            if (meshAgent.enabled && !GetDead())
            {
                actualTarget = t;
                actualTarget.y = transform.position.y;
            }
        }

        public override void SetGeneralTarget(bool hasGT, Vector3 target, float t)
        {            
            hasGeneralTarget = hasGT;            
            generalTarget = target;
            timerBeforeTakePlayerAsTarget = t;
        }

        public override bool GetDead()
        {
            return life <= 0.0f;
        }

        public override bool GetCanBeRespawned()
        {
            // Uses deadState rather than life, with a strict comparison, so deadTime must exceed
            // respawnTime.
            return deadState && GetDeadTime() > respawnTime;            
        }

        public float GetDeadTime()
        {
            return deadTime;
        }

        protected override void GetShootedExtended(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage)
        {
            // The subclass hook runs before life changes, so it sees the life from before the hit.
            GetShootedExtendedEvenMore(actualWeapon, o, p, strikeSpeed, lifeDamage);

            life -= lifeDamage / resistance;
            // Life clamps to zero before Kill. Otherwise the hit switches to shooted_1 and its
            // animation plays immediately, held until it ends.
            if (life <= 0.0f)
            {
                life = 0.0f;
                // An explosion is forced only for hits of 100 or more, and then about one time in
                // four: integer Random.Range(0,100) gives 0 to 99, and 76 to 99 pass.
                Kill(actualWeapon, o, p, strikeSpeed, (lifeDamage >= 100) && (Random.Range(0, 100) > 75));
            }
            else
            { ForceState(CharacterState.shooted_1, true);  }

            if (ParticleHandler.Singleton)
            {
                ParticleHandler.Singleton.NewBlood(o, Vector3.up);
            }

            // Flags a 0.1 second red flash that UpdateTimers draws when changeColorToShowStates is
            // set.
            EmphasiseColor();
        }

        protected virtual void GetShootedExtendedEvenMore(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, float lifeDamage)
        {

        }

        public override void Kill(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, bool forceEnemyExplosion)
        {
            // deadState makes Kill act once per death, so counters and coins are not counted
            // twice.
            if (!deadState)
            {
                life = 0.0f;
                BasicCounters.NUM_KILLED_ENEMIES_SINCE_START++;
                BasicCounters.NUM_KILLED_ENEMIES_PER_SCENE++;
                BasicCounters.NUM_KILLED_ENEMIES_PER_WAVE++;

                if(MainHUD.Singleton)
                {
                    // Coins persist in PlayerPrefs, defaulting to 100 when unset; they are only
                    // awarded when a MainHUD exists.
                    int actualCoins = PlayerPrefs.GetInt("Coins", 100);
                    MainHUD.Singleton.ShowBasicMessage("YOU HAVE KILLED " + BasicCounters.NUM_KILLED_ENEMIES_PER_SCENE + " " + hudName + "!", 1.0f);
                    // A weapon kill earns 10 times the difficulty multiplier, rounded, and any
                    // other kill earns 5; with a multiplier of 2 that is 20 or 10.
                    if(actualWeapon != null) { actualCoins += Mathf.RoundToInt(10.0f * BasicFunctions.GetDifficultyMultiplier()); }
                    else { actualCoins += Mathf.RoundToInt(5.0f * BasicFunctions.GetDifficultyMultiplier()); }
                    MainHUD.Singleton.SetScoreText(actualCoins + " $");

                    PlayerPrefs.SetInt("Coins", actualCoins);
                }

                deadState = true;
                // Only one animation system is stopped; the legacy component takes priority when
                // both exist.
                if (actualLegacyAnimation)
                {
                    actualLegacyAnimation.Stop();
                    actualLegacyAnimation.enabled = false;
                }
                else
                    if (actualMecanimAnimator)
                    {
                        actualMecanimAnimator.StopPlayback();
                        actualMecanimAnimator.enabled = false;
                    }

                KillExtended(actualWeapon, o, p, strikeSpeed, forceEnemyExplosion);
            }
        }

        public override void Resurrect(Vector3 position)
        {
            if (deadState)
            {
                life = 100.0f;
                deadState = false;
                if (transform.position == BasicDefines.TOO_FAR_POSITION) { transform.position = basePosition; transform.localPosition = baseLocalPosition; }
                transform.position = position;
                ChangeAgentSpeedMultiplier();

                if (actualLegacyAnimation)
                {
                    actualLegacyAnimation.Stop();
                    actualLegacyAnimation.enabled = true;
                }
                else
                    if (actualMecanimAnimator)
                    {
                        actualMecanimAnimator.StopPlayback();
                        actualMecanimAnimator.enabled = true;
                    }

                ResurrectExtended();
            }
        }

        protected string GetActualSelectedAnimationName()
        {
            return animationNameList[(int)characterState];
        }

        bool GetActualAnimationIsPlaying()
        {
            if(actualLegacyAnimation)
            { return actualLegacyAnimation.IsPlaying(GetActualSelectedAnimationName()); }
            else if (actualMecanimAnimator)
            {
                // The selected state plays until its first pass ends, or while a transition runs.
                AnimatorStateInfo stateInfo = actualMecanimAnimator.GetCurrentAnimatorStateInfo(0);
                return actualMecanimAnimator.IsInTransition(0) || (stateInfo.IsName(GetActualSelectedAnimationName()) && stateInfo.normalizedTime < 1.0f);
            }
            return false;
        }

        /// <summary>
        /// Order must match CharacterState, since names are looked up by the enum's integer value.
        /// </summary>
        void SetAnimationNames()
        {
            animationNameList.Add("Walk");
            animationNameList.Add("Attack_1");
            animationNameList.Add("Shooted_1");
            animationNameList.Add("Shooted_2");
            animationNameList.Add("Run");
            animationNameList.Add("Idle");
        }

        void ChangeAgentSpeedMultiplier()
        {
            agentSpeedMultiplier = Random.Range(agentSpeedMultiplierRange.x, agentSpeedMultiplierRange.y);
        }

        void EmphasiseColor()
        {
            timerChangingColor = 0.1f;
        }

        void UpdateTimers()
        {
            if(changeColorToShowStates)
            {
                // Base color when the flash has ended and red during it, with black drawn over
                // both once dead.
                if (timerChangingColor <= 0.0f)
                {
                    timerChangingColor = 0.0f;
                    GetComponent<Renderer>().material.color = baseColor;
                }
                else
                { GetComponent<Renderer>().material.color = Color.red; }

                if (GetDead())
                { GetComponent<Renderer>().material.color = Color.black; }

                timerChangingColor -= Time.deltaTime;
            }

            timerBeforeTakePlayerAsTarget -= Time.deltaTime;
            if(timerBeforeTakePlayerAsTarget <= 0.0f)
            {
                timerBeforeTakePlayerAsTarget = 0.0f;
            }

            // Random wandering waits only after the player dies or while there is none; while the
            // player lives, the countdown keeps resetting to a 2 to 8 second delay.
            if (MainCharacter.Singleton == null || MainCharacter.Singleton.GetDeadState())
            {
                timeBetweenRandomTargets -= Time.deltaTime;
                if (timeBetweenRandomTargets <= 0.0f)
                {
                    timeBetweenRandomTargets = 0.0f;
                }
            }
            else
            {
                timeBetweenRandomTargets = Random.Range(2, 9);
            }
        }

        void UpdateDebug()
        {

        }

        void UpdateSounds()
        {
            UpdateSoundsExtended();
        }

        /// <summary>
        /// Sets the state directly, bypassing HandleLogicalStates. With updateAnim it starts the
        /// animation at once, crossfading for legacy and playing immediately for Mecanim.
        /// </summary>
        void ForceState(CharacterState state, bool updateAnim)
        {
            characterState = state;
            if (updateAnim)
            {
                if (actualLegacyAnimation)
                { actualLegacyAnimation.CrossFade(GetActualSelectedAnimationName()); }

                if (actualMecanimAnimator)
                { actualMecanimAnimator.Play(GetActualSelectedAnimationName()); }
            }
        }

        /// <summary>
        /// Main per-frame step: choose the target, let the current state pick the speed and the
        /// next state, push both to the agent, advance the dead timer and play the animation.
        /// Because HandleLogicalStates runs inside the switch, the speed applied this frame comes
        /// from the state before the update.
        /// </summary>
        void UpdateCharacterStatesByCharacterState()
        {
            //Not used for manual enemy
            if (manualEnemy) { return; }

            //behaviour
            if (MainCharacter.Singleton != null && !MainCharacter.Singleton.GetDeadState())
            {
                // The player, or a reported decoy, becomes the target only once the general-target
                // timer has run out.
                if (timerBeforeTakePlayerAsTarget <= 0.0f)
                {
                    Vector3 nearDecoyPosition = BasicDefines.TOO_FAR_POSITION;

                    if (DecoyHandler.Singleton)
                    { nearDecoyPosition = DecoyHandler.Singleton.GetNearDecoyPosition(transform.position); }

                    if (nearDecoyPosition != BasicDefines.TOO_FAR_POSITION)
                    {
                        NewTarget(nearDecoyPosition, "UpdateCharacterStatesByCharacterState C");
                    }
                    else
                        NewTarget(MainCharacter.Singleton.transform.position, "UpdateCharacterStatesByCharacterState B");
                }
                else
                {
                    // With no general target set, the enemy targets its own position and so holds
                    // still.
                    if (!hasGeneralTarget) { generalTarget = transform.position; }
                    NewTarget(generalTarget, "UpdateCharacterStatesByCharacterState A");
                }
            }
            else
            {  GenerateNewRandomTarget();  }

            //meshAgent configuration in function of the use
            if (meshAgent.enabled)
            {
                // Fixed at 2, overriding any inspector value, and read by HandleLogicalStates as
                // the attack range.
                meshAgent.stoppingDistance = 2.0f;
            }
            
            bool allowMeshAgentAutoRotation = true;
            bool assignMeshAgentDestination = true;
            float movementSpeedPerActualAnimation = 1.0f;
       
            animationSpeed = 1;
            switch (characterState)
            {
                case CharacterState.walking:
                    movementSpeedPerActualAnimation = 2.0f;
                    HandleLogicalStates();
                    break;
                case CharacterState.attack_1:
                    movementSpeedPerActualAnimation = 0.0f;
                    HandleLogicalStates();
                    break;
                
                case CharacterState.running:
                    movementSpeedPerActualAnimation = 6.0f;
                    HandleLogicalStates();
                    break;
                case CharacterState.stopped:
                    movementSpeedPerActualAnimation = 0.0f;
                    allowMeshAgentAutoRotation = false;
                    assignMeshAgentDestination = false;
                    HandleLogicalStates();
                    break;
                case CharacterState.shooted_1:
                case CharacterState.shooted_2:
                    animationSpeed = 1;
                    // Hit reactions hold until their animation stops playing, and then distance
                    // picks the next state.
                    if (!GetActualAnimationIsPlaying()) { HandleLogicalStates(); }
                    break;
            }
            if (meshAgent.enabled)
            {
                meshAgent.speed = agentSpeedMultiplier * movementSpeedPerActualAnimation;
                meshAgent.updateRotation = allowMeshAgentAutoRotation;
                if (meshAgent.velocity == Vector3.zero)
                {
                    transform.LookAt(actualTarget);
                }
                if (assignMeshAgentDestination && !staticEnemy) { meshAgent.destination = actualTarget; }
            }

            //dead time
            if (GetDead())
            {
                deadTime += Time.deltaTime;
                // Capped at 9999, so the strict check in GetCanBeRespawned can only pass for a
                // respawnTime below 9999.
                if (deadTime > 9999.0f) { deadTime = 9999.0f; }
            }
            else
            { deadTime = 0.0f; }
           
            //do the animations in function of the actual characterState
            if (actualLegacyAnimation)
            {
                actualLegacyAnimation[GetActualSelectedAnimationName()].speed = animationSpeed;
                // Legacy animation is crossfaded every frame; Mecanim is crossfaded only when the
                // selected state is not already playing, so it is not restarted.
                actualLegacyAnimation.CrossFade(GetActualSelectedAnimationName());
            }
            else
                if (actualMecanimAnimator)
                {
                   if(!GetActualAnimationIsPlaying())
                   { actualMecanimAnimator.CrossFade(GetActualSelectedAnimationName(), 0.25f); }
                }

            UpdateCharacterStatesByCharacterStateExtended();
        }

        protected virtual void StartExtended()
        {

        }

        protected virtual void UpdateSoundsExtended()
        {

        }

        protected virtual void UpdateCharacterStatesByCharacterStateExtended()
        {

        }

        protected virtual void KillExtended(GenericWeaponBase actualWeapon, Vector3 o, Vector3 p, float strikeSpeed, bool forceEnemyExplosion)
        {

        }

        protected virtual void ResurrectExtended()
        {

        }
        
        /// <summary>
        /// Records the spawn position before the extension hook runs, then caches components.
        /// Update uses meshAgent and characterController without null checks, so both must exist
        /// for non-manual enemies.
        /// </summary>
        void Start()
        {
            basePosition = transform.position;
            baseLocalPosition = transform.localPosition;

            StartExtended();

            meshAgent = transform.GetComponent<NavMeshAgent>();
            characterController = transform.GetComponent<CharacterController>();
            genericIndicator = transform.GetComponent<GenericIndicator>();

            if (changeColorToShowStates)
            { baseColor = GetComponent<Renderer>().material.color; }

            ChangeAgentSpeedMultiplier();
            SetAnimationNames();
        }

        void OnTriggerEnter(Collider col)
        {            
            GenericPhyBullet aux_bullet = col.gameObject.GetComponent<GenericPhyBullet>();
            // Both trigger and collision hits go through the inherited GetShooted, with the
            // bullet's position as both hit points, its rigidbody speed and its weapon's Damage.
            if (aux_bullet) { GetShooted(aux_bullet.LinkedWeapon, aux_bullet.transform.position, aux_bullet.transform.position, col.gameObject.GetComponent<Rigidbody>().velocity.magnitude, aux_bullet.LinkedWeapon.Damage, "OnTriggerEnter"); }
        }

        void OnCollisionEnter(Collision col)
        {         
            GenericPhyBullet aux_bullet = col.collider.gameObject.GetComponent<GenericPhyBullet>();
            if (aux_bullet) { GetShooted(aux_bullet.LinkedWeapon, aux_bullet.transform.position, aux_bullet.transform.position, col.gameObject.GetComponent<Rigidbody>().velocity.magnitude, aux_bullet.LinkedWeapon.Damage, "OnTriggerEnter"); }
        }

        void UpdateCharacterBasics()
        {
            if (!manualEnemy)
            {
                // Dead enemies have their agent and controller switched off; once Resurrect clears
                // deadState, they come back on the next frame.
                meshAgent.enabled = !deadState;
                characterController.enabled = !deadState;
            }

            if (genericIndicator)
            {
                genericIndicator.isActive = !deadState;
            }
        }

        void Update()
        {
            // Basics run first so the agent's enabled flag is current before targets and
            // destinations are set.
            UpdateCharacterBasics();
            UpdateCharacterStatesByCharacterState();            

            UpdateTimers();
            UpdateSounds();
            UpdateDebug();
        }
    }
}
