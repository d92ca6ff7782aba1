/*
 * Drives the player's hero each frame. Update skips everything while GameManager.IsPlaying is
 * false or the animator is in the death state; otherwise it moves the hero with one of three
 * control schemes and fires a pooled arrow on Fire1. Touching a Monster-tagged object calls Die,
 * which ends the game unless GodMode is set. GetMouseDirection projects the mouse onto the hero's
 * ground plane and is shared by the lookAtMouse turning and mouse aiming.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

// Require that the Animator component be attached to the same game object as this component
[RequireComponent (typeof(Animator))]
public class HeroControl : MonoBehaviour {
	
	protected Animator anim;
			
	public enum ControlType {
		arrowKey,
		lookAtMouse,
		turnKey
	};
	
	public Camera Cam;
	public float speed = 0.1f;
	public ControlType ControlStyle;
	public bool MouseAiming = true;
	public Vector3 angleOffset = new Vector3(-45, 0, 45);
	public float aimingSpeed = 45f;
	public float rotationSpeed = 6.0f;
	public float firingForce = 25.0f;
	public float fireInterval = 0.1f;
	public bool shootAndRun = false;
	
	public AudioClip ArrowSound;
	public AudioClip DiyingSound;
	public AudioClip LaughingSound;
	
	private AudioSource ADArrow;
	private AudioSource ADDie;
	private bool isMoving;
	private Transform spawnPoint;
	private float lastFire;
	private GameObject lookAtMonster;
	private float run;
	
	public bool GodMode = false;
	
	static int failState = Animator.StringToHash("Base.death");
	static int firingState = Animator.StringToHash("Base.fire_bow");	
		
	AnimatorStateInfo animInfo;

	void Start() {
		
		// A camera assigned in the inspector is kept; otherwise the scene's main camera is used.
		Cam = Cam ? Cam : Camera.main;	
				
		// Initialising the animator component
		anim = GetComponent<Animator>();
		
		// Hooking the Hero SpawnPoint 
		spawnPoint = transform.FindChild ("SpawnPoint");
		
		rigidbody.isKinematic = false;
	}
	
	void LookAtRandomMonster() {
		// The monster is found once and cached; once it is destroyed the cached reference compares
		// equal to null, so another one is looked up.
		if (lookAtMonster == null) {
			lookAtMonster = GameObject.FindWithTag("Monster");
		}
		
		if (lookAtMonster) {
			anim.SetLookAtPosition(lookAtMonster.transform.position);
			anim.SetLookAtWeight(1);
		}
	}
	
	void ProcessMovement () {
		
		float vert = Input.GetAxis("Vertical");
        float horz = Input.GetAxis("Horizontal");
		
		// Holding Fire2 halves the multiplier to 1, otherwise it is 2; the same value drives the
		// animator's Speed parameter and the distance moved.
		if (Input.GetButton("Fire2")) {
			run = 1f;
		} else {
			run = 2f;
		}

		// animInfo is refreshed in Update before this runs, so movement is blocked while the fire
		// animation plays unless shootAndRun is set.
		bool moveOK = shootAndRun || animInfo.nameHash != firingState;
		
		switch (ControlStyle) 
		{
			case ControlType.arrowKey:

				isMoving = vert != 0 || horz != 0;
				anim.SetFloat ("Speed", isMoving ? run : 0);
				
				// The hero faces the negated input direction, turned by angleOffset.
				if (moveOK && isMoving) {
					// Move forward / backward
					transform.rotation = Quaternion.LookRotation(new Vector3(-horz, 0, -(vert))) *  Quaternion.LookRotation(angleOffset);
					// With speed 0.1 and run 2 the hero moves 0.2 units per second.
					transform.position += transform.forward * speed * run * Time.deltaTime;
				}
				
				break;
				
			case ControlType.lookAtMouse:			
				
				isMoving = vert != 0;

				// Mathf.Sign(0) is 1, so only negative input reverses; backing up always uses
				// multiplier -1.
				if (Mathf.Sign(vert) < 0) {
					run = -1;	
				}
				anim.SetFloat ("Speed", isMoving ? run : 0);

				// Turn
				transform.rotation = GetMouseDirection(Cam, transform.position);
				
				// Move forward / backward
				if (moveOK && isMoving) {
					transform.position += transform.forward * speed * run * Time.deltaTime;
				}
				
				break;
				
			case ControlType.turnKey:
				
				isMoving = vert != 0;

				if (Mathf.Sign(vert) < 0) {
					run = -1;	
				}
				
				anim.SetFloat ("Speed", isMoving ? run : 0);
				
				// Turn
				transform.Rotate(new Vector3(0, horz * rotationSpeed * Time.deltaTime , 0));
				
				// Move forward / backward
				if (moveOK && isMoving) {
					transform.position += transform.forward * speed * run * Time.deltaTime;
				}
				
				break;
		}
	}
    
	void Update () {
		
		if (!GameManager.IsPlaying) {
			return;
		}
		
		animInfo = anim.GetCurrentAnimatorStateInfo(0);	
		
		// Once the death state is reached, input is ignored.
		if (animInfo.nameHash == failState) {
			return;
		}

		ProcessMovement();
		
		// shoot hero arrow
		if (Input.GetButtonDown ("Fire1")) {
			FireArrow();	
		}
	}
	
	void OnAnimatorIK(int layerIndex) {
		if (GameManager.IsPlaying) {
			// Looking at a Random Monster
			LookAtRandomMonster();
		}
	}
	
	void OnCollisionEnter(Collision c) {
		if (!GameManager.IsPlaying) {
			return;
		}
		
		switch (c.gameObject.tag) 
		{
			case "Monster": 
				Die();			
				break;
		}		
	}
		
	private void Die() {
		
		if (GodMode) {
			return;
		}
		
		// Making the body kinematic after death stops physics from pushing the hero around.
		anim.SetTrigger("IsDying");
		
		audio.clip = DiyingSound;
		audio.Play();	
		
		GameManager.GameOver();
		
		rigidbody.isKinematic = true;
	}
	
	public void Win() {
		anim.SetTrigger("IsWinning");
		
		audio.clip = LaughingSound;
		audio.Play();
		rigidbody.isKinematic = true;
	}
	
	void FireArrow ()
    {
		// Time.fixedTime is compared, so with fireInterval 0.1 a second press 0.05 s later is
		// ignored.
		if (Time.fixedTime - lastFire < fireInterval) {
			return;
		}
		
        anim.SetTrigger("IsFiring");

		var shotArrow = PooledArrows.current.GetPooledObject();
		
		// If the pool has no free arrow, the fire animation still plays, but nothing is launched
		// and lastFire is left unchanged.
		if (shotArrow == null) {
			return;
		}
		
		// Disabling and then re-enabling the arrow triggers its OnDisable and OnEnable again, even
		// if it was already active.
		shotArrow.SetActive(false);
		shotArrow.SetActive(true);
		
		// resetting the pooled Arrow's motion
		shotArrow.rigidbody.velocity = Vector3.zero;
		shotArrow.rigidbody.angularDrag = 0;
		
		// Spawn Point
		shotArrow.transform.position = spawnPoint.position;
		
		Vector3 forward;
		
		// Without mouse aiming, the arrow keeps the spawn point's rotation but is pushed along the
		// hero's forward.
		if (!MouseAiming) {
			shotArrow.transform.rotation = spawnPoint.rotation;
			forward = transform.forward * firingForce;
		} else {
			shotArrow.transform.rotation = GetMouseDirection(Cam, transform.position);
			forward = shotArrow.transform.forward * firingForce;
		}

		shotArrow.rigidbody.AddForce(forward, ForceMode.Impulse);
		
		// Fire sound
		audio.clip = ArrowSound;
		audio.loop = false;
		audio.Play();
		
		lastFire = Time.fixedTime;
    }
	
	public Quaternion GetMouseDirection (Camera camera, Vector3 position) {
		 
		// plane of base's position
		Plane plane = new Plane(Vector3.up, position); 
		
		// ray from Screen Mouse Position
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		
		float rayDistance;
		
		// if ray from camera hits plane of game
		if (plane.Raycast(ray, out rayDistance)) 
		{
			Vector3 mousePosition = ray.GetPoint(rayDistance);
			// The direction is taken from this component's transform rather than the position
			// argument; the callers pass transform.position, so it is horizontal.
			return Quaternion.LookRotation(mousePosition - transform.position);
		}
		
	    // The identity rotation is returned when the mouse ray is parallel to the plane or points
	    // away from it.
	    return Quaternion.identity;
	}
}
