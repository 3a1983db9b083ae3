/*
 * Drives a NavMesh enemy through patrol, alert, chase and firing, and swaps in a replacement body
 * when its health runs out. Awake copies the waypoint positions and configures the detector, and
 * Start caches the agent and animator. Each frame, Update idles the enemy once the player has
 * died, freezes the agent while a hit animation plays, and fires raycasts while canFire is set. It
 * then picks a movement helper from BasicBehavior, AlertMotions and Alerted. The helpers share the
 * agent speed, the Animator float State_ID and the canFire flag, which only doFire sets. Damage
 * arrives through getDamage or getDamageCustom, which raise the alert and, on death, hand off to
 * Die or DieCustom.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using Greyman;

public class ShipEnemy : MonoBehaviour {

    /// <summary>
    /// Update has patrol logic only for WALKER; any other value falls through to the branch that
    /// checks AlertMotions for FOLLOWER, and otherwise does nothing.
    /// </summary>
    public enum Movement {IDLE = 0, WALKER = 1, OTHER = 2}
    /// <summary>
    /// In doFire, FOLLOWER and CHANGE_POSITIONS blend State_ID toward 3 and CROUCHER toward 4. A
    /// shot blocked by something other than the player switches any value to FOLLOWER.
    /// </summary>
    public enum AlertBehaviour {FOLLOWER = 0, CROUCHER = 1, CHANGE_POSITIONS = 2, OTHER = 3}
    /// <summary>
    /// Selects which kill task DieCustom reports; none reports nothing.
    /// </summary>
    public enum EnemyType {none=0, enemy=1, civilianEnemy=2};
    public enum StateOfEnemy {IDLE = 0, IDLE_AIM = 1, WALKING = 2, RUNNING = 3, CROUCHING = 4, FIRING = 5}
    private Animator Anim;
    private NavMeshAgent Agent;

    public Movement BasicBehavior;
    public bool AlertDelayed;
	public float alertDelayedTime = 2;
    public bool Alerted;
	public bool Dead;

	public AlertBehaviour AlertMotions;

    public bool canDetectPlayer = true;
    public bool canAlertOther = true;
    /// <summary>
    /// Must carry a HitPoint, and its Rigidbody is made non-kinematic by CanAlert. Awake and
    /// setNormalState push the range and both flags into it.
    /// </summary>
    public GameObject Detector;
    public float DetectorRange;

    /// <summary>
    /// Seconds spent at the current waypoint; it resets to 0 each time it reaches StayTime and the
    /// next point is requested.
    /// </summary>
    private float moveTime;
    public int idleID;

    public bool randomizePoints;
    /// <summary>
    /// Start uses it for the first destination, so it must lie inside Waypoints whenever any exist.
    /// </summary>
    public int currentIndex;
    [Header("\t Walker && Runner")]
    public float walkSpeed = 2;
    public float runSpeed = 2;
    public float StayTime = 3;
    public float StayTimeAlert = 2;
    public float FireDistance = 5;
    /// <summary>
    /// Multiplied by smoothDeltaTime to give the Slerp fraction. At 120 and 60 fps that fraction is
    /// 2, which Slerp clamps to 1, so the turn finishes in one frame.
    /// </summary>
    public float speedOfLook = 120;
    /// <summary>
    /// State_ID moves this many units per second in MoveTowards. At 0.5, blending from 0 to 2 takes
    /// 4 seconds at any frame rate.
    /// </summary>
    public float speedOfChangeState = 0.5f;
    /// <summary>
    /// Only bit 13 is set, so the death SphereCast sees colliders on layer 13 alone.
    /// </summary>
    private LayerMask raymask = 1 << 13;
    public bool RandomTextures = true;
    public Transform[] Waypoints;
    [HideInInspector]
    public Vector3[] CurrentWaypoints;
	/// <summary>
	/// Shots aim at this. If it is empty when the enemy is alerted, Update looks it up by the
	/// Player tag.
	/// </summary>
	public Transform PlayerTaregt;
    public GameObject deadReplacement;
    public float TotalHelath = 100;
    public float hitForce = 0.2f;

    public float fireRate = 0.2f;
    public float damageTopPlayer = 0.5f;
    public float destroyTime = 5;

    private Transform dead;
    private RemoveBody RemoveBodyComponent;
    [HideInInspector]
    public FPSRigidBodyWalker FPSWalker;
    /// <summary>
    /// Origin of the death push. It is set from FPSWalker when one is known and otherwise keeps its
    /// last value, which starts at zero.
    /// </summary>
    private Vector3 attackerPos2;
    private Vector3 attackDir2;
    [Tooltip("Should this NPC's body be removed after Body Stay Time?")]
    public bool removeBody;
    [Tooltip("Determine if this object or parent should be removed on death. This is to allow for different hit detection collider types as children of NPC parent.")]
    public bool notParent;

    [Header("Texture")]
    public SkinnedMeshRenderer[] bodyMeshes;
    public Texture[] Textures;
    public int selectedTexture;
    private int nextPoint;
    private float bodyForceTime;
    private Rigidbody bodyHitted;
    public AudioClip[] AlertAnnouncings;
    private bool getHitted;
    public DamageManager.DamageType killedWithWeapon;
    /// <summary>
    /// Number of the last Hit_ trigger, 1 to 3, kept so that trigger can be reset before the next
    /// one is set.
    /// </summary>
    private int hitTrg;

    /// <summary>
    /// Set by CheckFiringTime. While it is true, the FOLLOWER walker stops chasing the player and
    /// goes through RunCustom until the agent is within stopingDistanceWhileFiring.
    /// </summary>
    private bool isChangingPos;
    public GameObject testObj;
    [Header("Change Position while Fire")]
    public float timeToChangePosition = 5;
    public float sphereRadius=5;
    /// <summary>
    /// Last point returned by GetPosition. It is used for the straight-line distance while a path
    /// is still pending.
    /// </summary>
    private Vector3 changedPos;
    public float stopingDistanceWhileFiring = 5;
    private Vector3 randomPosition;


    /// <summary>
    /// Cleared by doIdle, doWalkNormal, doRun and RunCustom; Update shoots only while it is true.
    /// </summary>
    private bool canFire;
    public GameObject Muzzle;
    public AudioClip FireSound;
    public AudioClip DeadSound;
    public AudioClip[] hitSounds;
    public AudioSource AudioManager;
    /// <summary>
    /// A shot fires when this reaches fireRate and the timer is then reset to 0, so 0.2 gives at
    /// most five shots a second.
    /// </summary>
    private float fireTimer;
    private RaycastHit Hit;
    /// <summary>
    /// True while a Hit_ animator state plays. It blocks firing and stops the damage methods from
    /// starting a new hit reaction.
    /// </summary>
    private bool OnHit;
    public GameObject GunObject;
    private PlayerController damagePlayerRef;

    private float dist;
    /// <summary>
    /// Seconds that CheckFiringTime accumulates toward timeToChangePosition; doRun resets it to 0.
    /// </summary>
    private float currentFireTime;

    public EnemyType enemyType;


	/// <summary>
	/// Awake invokes this by its name string, so renaming it breaks the delayed alert.
	/// </summary>
	void AlertNow()
	{
		CanAlert (true);
	}

   /// <summary>
   /// Runs before Start, so CurrentWaypoints is filled before Start reads it for the first
   /// destination.
   /// </summary>
   void Awake(){
		if (AlertDelayed){
			// After alertDelayedTime seconds, 2 by default, the enemy becomes alerted without
			// detecting anyone.
			Invoke ("AlertNow", alertDelayedTime);
		}
        CurrentWaypoints = new Vector3[Waypoints.Length];
        for (int i =0;i<Waypoints.Length;i++){
            CurrentWaypoints[i] = Waypoints[i].position;
        }
        Detector.GetComponent<HitPoint>().doDetect(DetectorRange, canDetectPlayer, canAlertOther);
       
        Muzzle.SetActive(false);
        // The texture index is chosen once and kept in selectedTexture, so the replacement body in
        // Die and DieCustom gets the same texture.
        if (RandomTextures && Textures.Length>0){
            selectedTexture = Random.Range(0, Textures.Length);
            foreach (SkinnedMeshRenderer bodyMesh in bodyMeshes) {
                bodyMesh.material.mainTexture = Textures[selectedTexture];
            }
        }
    }

    /// <summary>
    /// Keeps a RemoveBody on the living enemy switched off when removeBody is set. The death
    /// methods then enable the one on the replacement body.
    /// </summary>
    void OnEnable (){
        RemoveBodyComponent = GetComponent<RemoveBody>();
		if (removeBody && RemoveBodyComponent) {
            RemoveBodyComponent.enabled = false;
		}
    }

	void Start () {
        // Update and every helper use Agent and Anim unguarded, so they rely on this running
        // first.
        Agent = GetComponent<NavMeshAgent>();
        Anim = GetComponent<Animator>();
        // With no waypoints, the agent keeps whatever destination it already has.
        if (CurrentWaypoints.Length > 0){
            Agent.destination = CurrentWaypoints[currentIndex];
        }
		AudioManager = GetComponent<AudioSource> ();

		// Adds an off-screen marker, which both damage methods remove on death.
		if (OffScreenIndicator.instance) {
			OffScreenIndicator.instance.AddIndicator (transform, 0);
		}
        
	}

    /// <summary>
    /// In random mode this rerolls once per frame until the pick differs from currentIndex, unless
    /// there is only one waypoint.
    /// Sequential mode wraps back to 0 after the last waypoint.
    /// </summary>
    IEnumerator getNextPoint(){

        if (randomizePoints){
            int randomIndex = Random.Range(0, CurrentWaypoints.Length);
            while (randomIndex == currentIndex && CurrentWaypoints.Length > 1){
                yield return null;
                randomIndex = Random.Range(0, CurrentWaypoints.Length);
            }

            // Random mode writes only nextPoint; currentIndex keeps its earlier value, and the
            // reroll above compares against that value.
            nextPoint = randomIndex;

        }
        else{
            // With three waypoints and currentIndex 2, the increment gives 3, which resets to 0.
            currentIndex ++;
            if (currentIndex >= CurrentWaypoints.Length){
                currentIndex = 0;
            }
            nextPoint = currentIndex;
        }
        Agent.SetDestination(CurrentWaypoints[nextPoint]);
        // An alerted enemy announces each new waypoint. AlertAnnouncings then needs at least one
        // clip, since the index is drawn from 0 to Length - 1.
        if (Alerted && AudioManager){
            AudioManager.PlayOneShot(AlertAnnouncings[Random.Range(0, AlertAnnouncings.Length)]);
        }
        StopCoroutine(getNextPoint());
    }

    public bool statusAlert(){
        return Alerted;
    }

    /// <summary>
    /// Turns off both detection flags and pushes them to the detector. Setting CHANGE_POSITIONS
    /// means that, in WALKER mode, a later alert moves between waypoints and fires from them
    /// instead of chasing the player.
    /// </summary>
    public void setNormalState(){

        Alerted = false;
        canAlertOther = false;
        canDetectPlayer = false;

        Detector.GetComponent<HitPoint>().doDetect(DetectorRange, canDetectPlayer, canAlertOther);
        AlertMotions = AlertBehaviour.CHANGE_POSITIONS;
    }

    /// <summary>
    /// Mirrors the flag to the animator's Alerted bool. The detector calls run only once Anim is
    /// set, which happens in Start. The announcement plays whenever an AudioSource exists, even
    /// when value is false.
    /// </summary>
    public void CanAlert(bool value){
        Alerted = value;
        if (Anim){
            Anim.SetBool("Alerted", value);
            Detector.GetComponent<HitPoint>().alertOthers(canAlertOther);
            Detector.GetComponent<Rigidbody>().isKinematic = false;
        }
        if (AudioManager){
            AudioManager.PlayOneShot(AlertAnnouncings[Random.Range(0, AlertAnnouncings.Length)]);
        }
    }
	
    //get damage by normal objects.. other not required
    public void getDamage(float value, Rigidbody bodyPart, bool isGrenadeDie){
		// Dead makes every later call return at once, so the death sequence runs only once.
		if (Dead)
            return;
        TotalHelath -= value;
        // Health is clamped at 0: 100 health and 130 damage gives 0. When a level controller
        // exists, Die reads bodyPart's tag, so a killing hit needs bodyPart set.
        if (TotalHelath <= 0){
            TotalHelath =0;
			Dead = true;
			Muzzle.SetActive(false);
			if (AudioManager){
				AudioManager.PlayOneShot(DeadSound);
			}
            // Zeroing the speed and velocity and calling Stop halts the body this frame instead of
            // letting it decelerate.
            if (Agent.speed!=0){     
				Agent.speed = 0;
                Agent.velocity = new Vector3(0,0,0);
                Agent.Stop();
            }
            bodyHitted = bodyPart;
            Die(isGrenadeDie);
            bodyForceTime = Time.time + 0.15f;
            // Die has already queued this object's destruction, which Unity carries out at the end
            // of the frame. Detaching the gun here still saves it, and it then drops under its own
            // physics with its own timed Destroy.
            GunObject.transform.parent = null;
		    Destroy(GunObject, destroyTime);
            Destroy(gameObject, destroyTime);
            // The gun must also have a BoxCollider and a DamageManager, because the block below
            // reads both without checks.
            if (!GunObject.GetComponent<Rigidbody>()){
        	    GunObject.AddComponent<Rigidbody>();
            }
            if (GunObject.GetComponent<Rigidbody>()){
                
                GunObject.GetComponent<Rigidbody>().useGravity = true;
                GunObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None; 
                GunObject.GetComponent<BoxCollider>().isTrigger = false;
                GunObject.GetComponent<BoxCollider>().enabled = true;

                GunObject.GetComponent<DamageManager>().enabled = false;
            }
			if (OffScreenIndicator.instance) {
				OffScreenIndicator.instance.RemoveIndicator (transform);
			}
        }

        // A new hit reaction starts only when none is running. Random.Range with int bounds 1 and
        // 4 returns 1, 2 or 3, matching the Hit_1 to Hit_3 triggers.
        if (!OnHit) {
            Anim.ResetTrigger ("Hit_" + hitTrg);
            hitTrg = Random.Range (1, 4);
            Anim.SetTrigger ("Hit_" + hitTrg);
			if (AudioManager){
				// hitSounds needs at least one clip whenever an AudioSource exists.
				AudioManager.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)]);
			}
        }

		// Any damage alerts the enemy, including a killing hit.
		if (!Alerted) {
			CanAlert (true);
		}
    }

    //Get damage custom, by custom objects
    public void getDamageCustom(float value, DamageManager.DamageType killedWith, bool isGrenadeDie)
    {
        if (Dead)
            return;
        // value is assigned as the health, not subtracted. Any value of 0 or below kills; -5, for
        // example, is clamped to 0.
        TotalHelath = value;
        if (TotalHelath <= 0)
        {
            TotalHelath = 0;
            Dead = true;
            print("ship enemy");

            //remove crosshair if enemy is aimed
            if (GameSceneController.instance.playerController.enemy == this.gameObject)
            {
                if (GameSceneController.instance.playerController.enemy)
                {
                    GameSceneController.instance.playerController.enemy = null;
                    print("playercontroller enemy");

                    //set crosshair
                    GameSceneController.instance.playerController.ResetCrossHairPos();
                }
            }

            if (AudioManager)
            {
                AudioManager.PlayOneShot(DeadSound);
                // The source is muted right after starting the clip; DieCustom also plays
                // DeadSound at this position through PlayAudioAtPos.
                AudioManager.mute = true;
            }
            if (Agent.speed != 0)
            {
                Agent.speed = 0;
                Agent.velocity = new Vector3(0, 0, 0);
                Agent.Stop();
            }
            // Stored before calling DieCustom, which chooses the kill task from it.
            killedWithWeapon = killedWith;
            DieCustom(isGrenadeDie);
            bodyForceTime = Time.time + 0.15f;
            GunObject.transform.parent = null;
            Destroy(GunObject, destroyTime);
            Destroy(gameObject, destroyTime);
            if (!GunObject.GetComponent<Rigidbody>())
            {
                GunObject.AddComponent<Rigidbody>();
            }
            if (GunObject.GetComponent<Rigidbody>())
            {

                GunObject.GetComponent<Rigidbody>().useGravity = true;
                GunObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                GunObject.GetComponent<BoxCollider>().isTrigger = false;
                GunObject.GetComponent<BoxCollider>().enabled = true;

                GunObject.GetComponent<DamageManager>().enabled = false;
            }
            // The push is along world forward, not along the enemy's facing; hitForce 0.2 gives an
            // impulse of 0.2.
            GunObject.GetComponent<Rigidbody>().AddForce(Vector3.forward * hitForce, ForceMode.Impulse);

            if (OffScreenIndicator.instance)
            {
                OffScreenIndicator.instance.RemoveIndicator(transform);
            }
        }
        
        if (!OnHit)
        {
            Anim.ResetTrigger("Hit_" + hitTrg);
            hitTrg = Random.Range(1, 4);
            Anim.SetTrigger("Hit_" + hitTrg);

            if (AudioManager)
            {
                AudioManager.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)]);
            }
        }
        if (!Alerted)
        {
            CanAlert(true);
        }

        // shake camera
        if (ShakeCamera.instance)
        {
            ShakeCamera.instance.ShakeCameraMine(0.25f, 0.1f);
        }
    }

    /// <summary>
    /// Brakes hard with acceleration 80 and zero velocity, and blends State_ID toward idleID. The
    /// speed check means the stop runs only on the first idle frame after moving.
    /// </summary>
    void doIdle(){

        if (Agent.speed!=0){
            Agent.speed = 0;
            Agent.acceleration = 80;
			Agent.velocity = new Vector3(0,0,0);
			Agent.Stop ();
        }
        if (Anim.GetFloat("State_ID")!=idleID){
            float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), idleID, Time.smoothDeltaTime* speedOfChangeState);
            Anim.SetFloat("State_ID", value);
        }

        // Clearing canFire stops Update from shooting while idle.
        if (canFire){
            canFire = false;
        }
        
    }


	/// <summary>
	/// The block runs only when the speed differs from walkSpeed. With both speeds at their default
	/// of 2, going from running to walking therefore skips the resume and the acceleration change.
	/// </summary>
	void doWalkNormal(){
		if (Agent.speed!=walkSpeed){
			Agent.speed = walkSpeed;
			Agent.acceleration = 20;
			Agent.Resume();
		}
		// 2 is the walk and run blend value; doFire blends to 3 or 4.
		if (Anim.GetFloat("State_ID")!=2){
			float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), 2, Time.smoothDeltaTime* speedOfChangeState);
			Anim.SetFloat("State_ID", value);
		}

		if (canFire){
			canFire = false;
		}

	}

    void doWalkAlert(){
       
    }

    void doRun(){
        // Resets the change-position timer whenever the enemy runs.
        currentFireTime = 0;
        if (Agent.speed!=runSpeed){
            Agent.speed = runSpeed;
            Agent.acceleration =20;
            Agent.Resume();
        }
        if (Anim.GetFloat("State_ID")!=2){
            float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), 2, Time.smoothDeltaTime* speedOfChangeState);
            Anim.SetFloat("State_ID", value);
        }

        if (canFire){
            canFire = false;
        }   
    }

    /// <summary>
    /// Runs toward the random point with acceleration 10. Once the remaining path is under
    /// stopingDistanceWhileFiring, 5 by default, it switches to doFire and clears isChangingPos, so
    /// the chase resumes next frame.
    /// </summary>
    void RunCustom()
    {
        if (Agent.speed != runSpeed)
        {
            Agent.speed = runSpeed;
            Agent.acceleration = 10;
            Agent.Resume();
        }
        if (Anim.GetFloat("State_ID") != 2)
        {
            float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), 2, Time.smoothDeltaTime * speedOfChangeState);
            Anim.SetFloat("State_ID", value);
        }

        if (canFire)
        {
            canFire = false;
        }
        if (Agent.remainingDistance < stopingDistanceWhileFiring)
        {
            doFire();
            isChangingPos = false;
        }
    }

    void doLeftStraf(){
    
    }

    void doRightStraf(){

    }

    /// <summary>
    /// Halts the agent and blends the pose; the shots themselves happen in Update once canFire is
    /// true. With AlertMotions OTHER, State_ID is left unchanged.
    /// </summary>
    void doFire(){    
        if (Agent.speed!=0){
            Agent.speed = 0;
            Agent.acceleration =80;
            Agent.velocity = new Vector3(0,0,0);
            Agent.Stop();
        }
        if (AlertMotions == AlertBehaviour.CHANGE_POSITIONS|| AlertMotions == AlertBehaviour.FOLLOWER){
            if (Anim.GetFloat("State_ID")!=3){
                float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), 3, Time.smoothDeltaTime * speedOfChangeState);
                Anim.SetFloat("State_ID", value);
            }
        }
        else if (AlertMotions == AlertBehaviour.CROUCHER){
            if (Anim.GetFloat("State_ID")!=4){
                float value = Mathf.MoveTowards(Anim.GetFloat("State_ID"), 4, Time.smoothDeltaTime* speedOfChangeState);
                Anim.SetFloat("State_ID", value);
            }
        }

        if (!canFire){
            canFire = true;
        }
        
    }

    /// <summary>
    /// After timeToChangePosition seconds of accumulated frame time, 5 by default, this sends the
    /// agent to a random nearby NavMesh point and sets isChangingPos.
    /// </summary>
    void CheckFiringTime(){
        currentFireTime += Time.smoothDeltaTime;
        if (currentFireTime > timeToChangePosition)
        {
            currentFireTime = 0;
            Agent.SetDestination(GetPosition());
            isChangingPos = true;
        }
    }

    /// <summary>
    /// Takes a random point inside a sphere of sphereRadius around the enemy and snaps it to the
    /// NavMesh within the same radius. Area mask 1 limits the search to area index 0.
    /// </summary>
    Vector3 GetPosition(){
        randomPosition = Random.insideUnitSphere * sphereRadius;
        randomPosition += transform.position;
        NavMeshHit hit;
        NavMesh.SamplePosition(randomPosition, out hit, sphereRadius, 1);
        changedPos = hit.position;
        return changedPos;

    }


    void doReload(){

    }

    void doAim(){
    
    }

	// Update is called once per frame
	void Update () {
        // While the player is dead, the enemy stops and drops its alert every frame. The return
        // skips firing and movement.
        if (GameSceneController.instance && GameSceneController.instance.isPlayerDied){
			doIdle ();
			Alerted = false;
			return;
		}

        //ignore if enemy is about to be dead

		if (Dead)
			return;

        // Hit_1 and Hit_2 freeze the enemy as soon as they are the current state, Hit_3 only once
        // its normalized time is above 0. While frozen, the rest of Update is skipped.
        if (Anim.GetCurrentAnimatorStateInfo(0).IsName("Hit_1") || Anim.GetCurrentAnimatorStateInfo(0).IsName("Hit_2") || 
            (Anim.GetCurrentAnimatorStateInfo(0).IsName("Hit_3") && Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >0)){
            OnHit = true;
            if (Agent.speed!=0){
                Agent.velocity = new Vector3(0,0,0);
                Agent.acceleration =80;
                Agent.speed = 0;
                Agent.Stop();
            }
            return;
        }
        //otherwise
        if (OnHit){
            OnHit = false;
        }
			

		if (canFire && !Dead && !OnHit) {
			fireTimer += Time.deltaTime;
			// Raycast uses only the direction of this vector; the reach is the 200-unit
			// maxDistance.
			Vector3 direction = PlayerTaregt.position - Muzzle.transform.position;
			if (fireTimer>= fireRate){
				fireTimer = 0;
				// The muzzle shows on the shot frame and is hidden on the next frame that does not
				// shoot, which gives a short flash.
				Muzzle.SetActive(true);

				if (Physics.Raycast(Muzzle.transform.position, direction, out Hit, 200)){
					Debug.DrawRay(Muzzle.transform.position, direction * 200, Color.blue, 5);
					if (Hit.collider.gameObject.tag == "Player"){
						Debug.DrawRay(Muzzle.transform.position, direction * 200, Color.red, 5);
                            
						// The first ray that reaches the player only caches the PlayerController
						// component. Damage is applied from the next hit on.
						if (damagePlayerRef == null){
							damagePlayerRef = Hit.transform.GetComponent<PlayerController>();
						}
						else{
                            damagePlayerRef.PlayerDamage(damageTopPlayer ) ;
						}
					}
					else{
						// A shot blocked by anything else turns the enemy into a FOLLOWER, so the
						// WALKER branch starts chasing the player.
						if (AlertMotions != AlertBehaviour.FOLLOWER){
							AlertMotions = AlertBehaviour.FOLLOWER ;
						}
					}
				}

				if (AudioManager){
					AudioManager.PlayOneShot(FireSound);
				}
			}
			else{
				if (Muzzle.activeSelf){
					Muzzle.SetActive (false);
				}
			}
		}

		if (BasicBehavior == Movement.WALKER) {

			if (Alerted) {

				if (PlayerTaregt == null) {
                    // Needs an object tagged Player in the scene; the lookup runs only until one
                    // is found.
                    PlayerTaregt = GameObject.FindGameObjectWithTag("Player").transform;
				}

                if (AlertMotions == AlertBehaviour.FOLLOWER)
                {
                    // During a position change, the destination stays on the random point instead
                    // of following the player.
                    if (PlayerTaregt && !isChangingPos) {
						Agent.SetDestination (PlayerTaregt.position);
					}
				
					// While the path is still being computed or has no end, remainingDistance is
					// unusable, so the straight-line distance to the current target is used
					// instead.
					if (Agent.pathPending || Agent.remainingDistance == Mathf.Infinity) {
						if (isChangingPos)
                        {
							dist = Vector3.Distance (transform.position, changedPos);
						}else{
						    dist = Vector3.Distance (transform.position, PlayerTaregt.position);
						}
					} else {
						dist = Agent.remainingDistance;
					}

					// Within FireDistance, 5 by default, the enemy stops, fires and turns toward
					// the player on the horizontal plane only; farther away it runs.
					if (dist < FireDistance) {
                        if (!isChangingPos)
                        {
                            doFire();
                            Vector3 lookDir = PlayerTaregt.position - transform.position;
                            lookDir.y = 0;
                            Quaternion lookRotation = Quaternion.LookRotation(lookDir);
                            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.smoothDeltaTime * speedOfLook);
                        } else{
                            RunCustom();
                        }
					} else {
						doRun ();
					}
				} else {
					// Other alerted walkers run to their waypoint, then hold there and fire for
					// StayTime seconds before getNextPoint picks another.
					if (Agent.remainingDistance >0.2f) {
						doRun ();
					} else {
						doFire ();
                        Debug.Log("Do Fire 2");
						Vector3 lookDir = PlayerTaregt.position - transform.position;
						lookDir.y = 0;
						Quaternion lookRotation = Quaternion.LookRotation(lookDir);
						transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.smoothDeltaTime * speedOfLook);
						moveTime += Time.smoothDeltaTime;
						if (moveTime >= StayTime) {
							moveTime = 0;
							StartCoroutine (getNextPoint ());
						}
					
					}
				}

			} else {
				// Unalerted patrol: walk to the waypoint, idle once within 0.2 units, then after
				// StayTime seconds start getNextPoint. Resetting moveTime keeps it from starting
				// again on the next frame.
				if (Agent.remainingDistance > 0.2f) {
					doWalkNormal ();
				} else {
					doIdle ();
					moveTime += Time.smoothDeltaTime;
					if (moveTime >= StayTime) {
						moveTime = 0;
						StartCoroutine (getNextPoint ());
					}
				}
			}
		} else if (AlertMotions == AlertBehaviour.FOLLOWER) {
            
			if (Alerted) {
				if (PlayerTaregt == null) {
					PlayerTaregt = GameObject.FindGameObjectWithTag("Player").transform;
				} else {
					// Re-paths only when the player has moved away from the current destination.
					if (PlayerTaregt && Agent.destination != PlayerTaregt.position) {
						Agent.SetDestination (PlayerTaregt.position);
					}
				
					// Uses remainingDistance directly, without the pending-path fallback of the
					// WALKER branch.
					if (Agent.remainingDistance < FireDistance) {
						doFire ();

                        currentFireTime = Time.time;
                            Vector3 lookDir = PlayerTaregt.position - transform.position;
                            lookDir.y = 0;
                            Quaternion lookRotation = Quaternion.LookRotation(lookDir);
                            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.smoothDeltaTime * speedOfLook);
                   
					} else {
						doRun ();
					}
				}
			} else {

				// An unalerted non-walker FOLLOWER stands idle.
				doIdle ();
			}
		}
	}

    /// <summary>
    /// Reports a kill task chosen by weapon and enemyType; an arrow kill on a civilianEnemy gives
    /// KillCivilianWithBow, and unlisted weapons or EnemyType.none report nothing. It then plays
    /// the death clip and either swaps in the replacement body or fires the isDied trigger.
    /// </summary>
    void DieCustom(bool isExplosion)
    {
        if (GameSceneController.instance)
        {
            if (killedWithWeapon == DamageManager.DamageType.arms)
            {
                if (enemyType  == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillEnemyWithoutAnyArmour);
                }
                else if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillCivilianWithoutAnyArmour);
                }
            }
            else if (killedWithWeapon == DamageManager.DamageType.arrow)
            {
                if (enemyType == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillEnemyWithBow);
                }
                else if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillCivilianWithBow);
                }
            }
            else if (killedWithWeapon == DamageManager.DamageType.bulletPistol)
            {
                if (enemyType == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillEnemyWithPistol);
                }
                else if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillCivilianWithPistol);
                }
            }
            else if (killedWithWeapon == DamageManager.DamageType.bulletRifle)
            {
                if (enemyType == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillEnemyWithRifle);
                }
                else if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillCivilianWithRifle);
                }
            }
            else if (killedWithWeapon == DamageManager.DamageType.sword)
            {
                if (enemyType == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillEnemyWithSowrd);
                }
                 if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.KillCivilianWithSword);
                }
            }
            else if (killedWithWeapon == DamageManager.DamageType.playerTakeDownKnife)
            {
                if (enemyType == EnemyType.enemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.TakeDownEnemy);
                }
                if (enemyType == EnemyType.civilianEnemy)
                {
                    GameSceneController.instance.TaskAchieved(TaskManager.TasksToDo.TakeDownCivilian);
                }
            }

        }
               

        if (DeadSound){
            PlayAudioAtPos.PlayClipAt(DeadSound, transform.position, 1, 1, 1, 1, 500);
        }
						
        if (deadReplacement){

            // Passing true also collects inactive arrows. Each stuck arrow is released as a loose
            // physics object tagged Usable before this object goes.
            ArrowObject[] arrowObjects = gameObject.GetComponentsInChildren<ArrowObject>(true);
            foreach (ArrowObject arrowObject in arrowObjects) {
                arrowObject.transform.parent = null;
                arrowObject.myRigidbody.isKinematic = false;
                arrowObject.myBoxCol.isTrigger = false;
                arrowObject.gameObject.tag = "Usable";
                arrowObject.falling = true;
            }

            RaycastHit Hit;
			
        
            // The replacement spawns at this root pose, and CopyTransformsRecurse then copies the
            // current animated bone pose onto it, so the ragdoll starts where the body was.
            GameObject obj = Instantiate(deadReplacement, transform.position, transform.rotation);
            if (RandomTextures && Textures.Length >0){
                obj.gameObject.GetComponent<RagdolSettings>().bodyMesh.material.mainTexture = Textures[selectedTexture];
            }

            dead = obj.transform;
            // From here, RemoveBodyComponent refers to the replacement's RemoveBody, not the one
            // OnEnable found.
            if (dead) RemoveBodyComponent = dead.GetComponent<RemoveBody>();
            
            CopyTransformsRecurse (transform, dead);

            if (FPSWalker){
                attackerPos2 = FPSWalker.transform.position;
            }
            // The SphereCast path needs a non-zero attackDir2.x and a hit Rigidbody on layer 13.
            // Otherwise the bone named mixamorig:Spine gets an impulse of 10 pointing from
            // attackerPos2 toward this enemy.
            if (Physics.SphereCast(attackerPos2, 0.2f, attackDir2,out Hit, 750, raymask) && Hit.rigidbody && attackDir2.x != 0){
                Hit.rigidbody.AddForce(attackDir2 * 10, ForceMode.Impulse);
            }
            else{
                Rigidbody[] childRigs = dead.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody childRig in childRigs){
                    if (childRig.transform.name == "mixamorig:Spine"){
					    childRig.AddForce((transform.position-attackerPos2).normalized * 10, ForceMode.Impulse);
                    }
                }
            }
            if (RemoveBodyComponent){
                if (removeBody){
                    RemoveBodyComponent.enabled = true;
                    RemoveBodyComponent.bodyStayTime = destroyTime;
                }
                else{
                    RemoveBodyComponent.enabled = false;
                }
            }
            
            if (notParent){
                // transform.parent must exist whenever notParent is set.
                Destroy(transform.parent.gameObject);
            }
            else{
                Destroy(transform.gameObject);
            }

            
        }
        else{
            // Without a replacement, the living model plays its death animation and is removed
            // later by the timed Destroy in getDamageCustom.
            Anim.SetTrigger("isDied");
        }
    }


    /// <summary>
    /// Performs the same body swap as DieCustom, but reports the kill to LevelController with the
    /// hit part's tag and the player's current weapon. It also makes the ragdoll ignore the
    /// player's capsule. Without deadReplacement, the model itself is left unchanged here.
    /// </summary>
    void Die(bool isExplosion){

        if (LevelController.instance && PlayerWeapons.instance){
            LevelController.instance.EnemyKilled(this.transform, bodyHitted.tag, PlayerWeapons.instance.currentWeapon, isExplosion);
        }

        if (DeadSound){
            PlayAudioAtPos.PlayClipAt(DeadSound, transform.position, 1, 1, 1, 1, 500);
        }
        if (deadReplacement){
			
            ArrowObject[] arrowObjects = gameObject.GetComponentsInChildren<ArrowObject>(true);
            foreach (ArrowObject arrowObject in arrowObjects) {
                arrowObject.transform.parent = null;
                arrowObject.myRigidbody.isKinematic = false;
                arrowObject.myBoxCol.isTrigger = false;
                arrowObject.gameObject.tag = "Usable";
                arrowObject.falling = true;
            }

            RaycastHit Hit;
            GameObject obj = Instantiate(deadReplacement, transform.position, transform.rotation);
            if (RandomTextures && Textures.Length >0){
                obj.gameObject.GetComponent<RagdolSettings>().bodyMesh.material.mainTexture = Textures[selectedTexture];
            }
            dead = obj.transform;
            if (dead) RemoveBodyComponent = dead.GetComponent<RemoveBody>();

            
            CopyTransformsRecurse (transform, dead);

            Collider[] childCols = dead.GetComponentsInChildren<Collider>();

            if (GameController.instance){
                // Refreshed from GameController when one exists, so both the collision ignore and
                // the push origin use the current player.
                FPSWalker = GameController.instance.fpsPlayer.GetComponent<FPSRigidBodyWalker>();
            }
            if (FPSWalker){
                foreach (Collider childCol in childCols){
                    // Without this, the ragdoll's colliders would collide with the player's
                    // capsule.
                    Physics.IgnoreCollision(childCol, FPSWalker.capsule, true);
                }
            }


            if (FPSWalker){
                attackerPos2 = FPSWalker.transform.position;
            }
            if (Physics.SphereCast(attackerPos2, 0.2f, attackDir2,out Hit, 750, raymask) && Hit.rigidbody && attackDir2.x != 0){
                Hit.rigidbody.AddForce(attackDir2 * 10, ForceMode.Impulse);
            }
            else{
                Rigidbody[] childRigs = dead.GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody childRig in childRigs){
                    if (childRig.transform.name == "mixamorig:Spine"){
                        childRig.AddForce((transform.position-attackerPos2).normalized * 10, ForceMode.Impulse);
                    }
                }
            }
            if (RemoveBodyComponent){
                if (removeBody){
                    RemoveBodyComponent.enabled = true;
                    RemoveBodyComponent.bodyStayTime = destroyTime;
                }
                else{
                    RemoveBodyComponent.enabled = false;
                }
            }
            
            if (notParent){
                Destroy(transform.parent.gameObject);
            }
            else{
                Destroy(transform.gameObject);
            }

            
        }
    }

    //Directly copies the src transform ( and all nested transform )
    //onto dst transform. Can only copy stuff with the same nesting
    //such as if dst is an exact copy of src object but with different pos/rotation
    private static void CopyTransformsRecurse (Transform src, Transform dst)
    {
        // World position and rotation are copied, so each bone lands where its source is even if
        // the two parent chains differ.
        dst.position    = src.position;
        dst.rotation    = src.rotation;
 
        foreach (Transform child in dst) {
            // Match the transform with the same name
            var curSrc = src.Find (child.name);
            // Find with a plain name searches only src's direct children, so matching goes level
            // by level. A dst child with no same-named src child keeps its spawned pose, and so
            // does its whole subtree.
            if (curSrc) {
                CopyTransformsRecurse (curSrc, child);
            }
        }
    }

}
