/*
 * Drives a third-person player character: each frame it merges keyboard, mouse and on-screen touch
 * input into state flags and animator parameters, and hands firing, reloading, pickups and melee
 * to the weapon controller. Animator state tags act as the shared clock. A request sets a bool,
 * then a matching Wait method clears it and finishes the action once layer 0 (movement and
 * actions), layer 1 (weapon) or layer 2 (healing) reaches the tagged state or passes a normalized
 * time. Update runs input and animation, FixedUpdate adds rigidbody forces, and LateUpdate turns
 * the body to follow the camera unless cover or a vault has frozen rotation. Grenade aim computes
 * a launch velocity and draws its arc, while damage, healing and death change Health and report
 * failure to GAMEStates on the scripts object.
 */
using UnityEngine;
using System.Collections;

public class TPSA_PlayerController : MonoBehaviour
{
		public GameObject scripts;
		/// <summary>
		/// Lowered by ReceiveDamage and raised by half of MaxHealth per bandage; at or below zero
		/// Update reports failure and marks the player dead.
		/// </summary>
		public float Health = 100;
		public float MaxHealth = 100;
		/// <summary>
		/// Each completed heal spends one; Heal refuses to start at zero.
		/// </summary>
		public int Bandages = 2;
		public int MaxBandages = 5;
		/// <summary>
		/// Multiplier for the forces added in ApplyGravity, including the forward push applied
		/// while in the Fall state.
		/// </summary>
		public float GravityForce = 70;
		public TouchScreenVal touchMove;
		public TouchScreenVal touchShoot;
		public TouchScreenVal weponchange;
		public TouchScreenVal target;
		public TouchScreenVal touchZoom;
		/// <summary>
		/// Smoothed sum of the vertical axis and the touch stick's y, so it can exceed 1 when both
		/// are used; written to the animator as VerticalSpeed.
		/// </summary>
		public float CurrentSpeed = 0;
		public float CurrentHorizontalSpeed = 0;
		public float TurnRate = 0;
		/// <summary>
		/// Copied to the animator's Weapon integer; zero blocks aiming and weapon holding.
		/// </summary>
		public int WeaponId = 0;
		public bool IsDead = false;
		public bool IsAimed = false;
		public bool IsCrouched = false;
		public bool CanTurn = false;
		public bool CanPickup = false;
		public bool IsHoldingWeapon = false;
		public bool IsShooting = false;
		public bool IsReloading = false;
		public bool IsGrounded = false;
		public bool IsAttacking = false;
		public bool IsHealing = false;
		public bool UseMelee = false;
		public bool IsInCover = false;
		public bool IsHoldingGrenade = false;
		public bool ForceAimForTesting = false;
		private bool istarget;
	    public LineRenderer PredictionLine;
		public CapsuleCollider PCollider;
		public TPSA_AimController AimController;
		public TPSA_IKArmSolver IKArmSolver;
		public TPSA_WeaponController PWController;
		public TPSA_PlayerCamera PCamera;
		public Animator PAnimator;
		public GameObject RagDoll;
		public LayerMask WalkableLayer;
		private Vector2 touchdir;
		private Transform PTransform;
		private Rigidbody PRigidBody;
		/// <summary>
		/// These hashes are compared with the current state's tagHash, so the animator states must
		/// carry matching tags.
		/// </summary>
		private int NoWeaponHashTag = Animator.StringToHash("NoWeapon");
		private int PickObjectHashTag = Animator.StringToHash("PickObject");
		private int JumpHashTag = Animator.StringToHash("Jump");
		private int FallHashTag = Animator.StringToHash("Fall");
		private int LandHashTag = Animator.StringToHash("Land");
		private int RollHashTag = Animator.StringToHash("Roll");
		private int HealHashTag = Animator.StringToHash("Heal");
		private int StartCoverHashTag = Animator.StringToHash("StartCover");
		private int CoverHashTag = Animator.StringToHash("Cover");
		private int HitHashTag = Animator.StringToHash("Hit");
		private int GrenadeHashTag = Animator.StringToHash("Grenade");
		private int AttackHashTag = Animator.StringToHash("Attack");
		/// <summary>
		/// Name of the TPSA_Jump.Type value of the last accepted obstacle, also used as the
		/// animator bool to raise and clear; empty until a vault check succeeds.
		/// </summary>
		private string jumpType = string.Empty;
		private bool startedJump = false;
		private bool isPassingOver = false, isRolling = false;
		private bool RollingStarted = false, isPickingObject = false;
		private bool wasFalling = false, wasHealing = false, wasUncovering = false;
		/// <summary>
		/// Cleared during cover and vaults so LateUpdate does not overwrite the facing taken from a
		/// surface normal.
		/// </summary>
		private bool processCharRotation = true;
		private TPSA_PickObject objectToPickup;
		/// <summary>
		/// Holds the earliest time the next shot or throw is allowed, not the time of the last one.
		/// </summary>
		private float lastShootTime = 0;
		/// <summary>
		/// Restored after a vault shrinks the capsule.
		/// </summary>
		private float oldColliderHeight;
		/// <summary>
		/// World y the body is pulled toward at the start of a vault.
		/// </summary>
		private float jumpHeight;
		private bool landed = false;
		private float cameraX;
		/// <summary>
		/// Set by LimitCoverMovement when a side ray finds the edge of cover; decides which keys
		/// leave cover.
		/// </summary>
		private bool reachCoverLimit = false;
		private RaycastHit coverHit;
		/// <summary>
		/// Ray origins above the feet, recomputed by setPlayerPoints before each use.
		/// </summary>
		private Vector3 pTop = Vector3.zero;
		private Vector3 pMiddle = Vector3.zero;
		private Vector3 pDown = Vector3.zero;
		/// <summary>
		/// Starts as the spawn position and is replaced by the grenade launch velocity each frame a
		/// grenade is held.
		/// </summary>
		private Vector3 startingVelocity = Vector3.zero;
		/// <summary>
		/// Fraction of one second of flight used to aim the throw, clamped to 0.1–1.5.
		/// </summary>
		private float lob = 0.75f;
		/// <summary>
		/// Makes Update select a weapon once, on the first Update that is not cut short by death.
		/// </summary>
		int count=0;

		/// <summary>
		/// Caches the collider's starting height and the rigidbody, and sets a fixed 0.2 width on
		/// the arc line.
		/// </summary>
		void Start() {
		count = 0;
		if(PCollider!=null)
		{ oldColliderHeight = PCollider.height; }
			if (PRigidBody == null) { PRigidBody = GetComponent<Rigidbody>(); }
			PTransform = transform;
            PredictionLine.SetWidth(0.2f, 0.2f);

            startingVelocity = PTransform.position;
	}

		/// <summary>
		/// Runs before Start, filling missing aim and animator references and placing the probe
		/// points the same way setPlayerPoints does.
		/// </summary>
		void Awake() {
			if (AimController == null) { AimController = gameObject.GetComponent<TPSA_AimController>(); }
			if (PAnimator == null) { PAnimator = gameObject.GetComponent<Animator>(); }
			PTransform = transform;
		
			float objectHeight = PTransform.lossyScale.y;
			float halfObjectHeight = objectHeight / 2;
			Vector3 pTopOffSet = new Vector3 (0, objectHeight + 1, 0);
			Vector3 pDownOffset = new Vector3 (0, 0.5f, 0);
			Vector3 pMiddlePointOffset = new Vector3 (0, halfObjectHeight + 0.5f, 0);
			pTop = PTransform.position + Vector3.up + pTopOffSet;
			pMiddle = PTransform.position + Vector3.up + pMiddlePointOffset;
			pDown = PTransform.position + Vector3.up - pDownOffset;
		}

	/// <summary>
	/// Input is read before the Wait checks so requests made in HandleInput are matched against the
	/// animator in the same pass; the weapon pick at the end runs even while paused.
	/// </summary>
	void Update() {
		if(!GAMEStates.ispauseActive)
		{
			// Death from health alone reports failure here; the return then stops all control and
			// camera input.
			if(Health <=0)
			{
				print ("b");
				scripts.GetComponent<GAMEStates> ().isfailed ();
				IsDead = true;
			}
			if (IsDead) {
				PCamera.CanControll = false;
				return;
			}
		} 
		if (!GAMEStates.ispauseActive) {

			// Touch direction is read once per frame and consumed by ApplySpeed.
			touchdir = touchMove.OnTouchDirection (false);

			ApplySpeed ();
			WeaponCheck ();
			HandleInput ();
			WaitStartCover ();
			WaitPickObject ();	
			WaitStepOver ();
			WaitUncover ();
			WaitRoll ();
			WaitHeal ();
			WaitHit ();	
				

			// Parameters are written only when they differ, a pattern repeated throughout.
			if (PAnimator.GetBool ("Aim") != IsAimed) {
				PAnimator.SetBool ("Aim", IsAimed);
			}

			if (PAnimator.GetBool ("Grenade") != IsHoldingGrenade) {
				PAnimator.SetBool ("Grenade", IsHoldingGrenade);
			}
				
			if (IsHoldingGrenade == true) {
				if (PredictionLine.enabled == false) {
					PredictionLine.enabled = true;
				}
				// Aims from the camera's look-at point to a spot 1.8 above the aim target; lob is
				// clamped only after this velocity is computed.
				startingVelocity = GetTrajectoryVelocity (PCamera.LookAt.position, GetTargetPosition (), lob, new Vector3 (0, -9.8f, 0));
				lob = Mathf.Clamp (lob, 0.1f, 1.5f);
				UpdatePredictionLine ();
			} else if (PredictionLine.enabled) {
				PredictionLine.enabled = false;
			}
                       
			if (PAnimator.GetBool ("Turn") != CanTurn) {
				PAnimator.SetBool ("Turn", CanTurn);
			}
			
			// Grounding is refreshed after input, so HandleInput and canInteract see last frame's
			// value.
			IsGrounded = checkIsGrounded ();
			AimController.Active = IsAimed;
			if (IKArmSolver != null) {
				IKArmSolver.IsActive = IsHoldingWeapon;
			}
			
			if (PCamera != null) {
				PCamera.IsAimed = IsAimed;
				PCamera.IsCrouched = IsCrouched;
			}
			LimitCoverMovement ();
		}
		if (count == 0) {
			count = 1;

			PWController.SelectNextWeapon ();
		}
	}
       

			
	/// <summary>
	/// Runs after animation so the yaw set here wins over the animator for this frame.
	/// </summary>
	void LateUpdate ()
	{
		if (!GAMEStates.ispauseActive) {
			if (!IsDead && PCamera != null) {
				cameraX = PCamera.AimX;
				if (processCharRotation) {
					ProcessCharacterRotation ();
				}
			}
		}
	}
       
		
	/// <summary>
	/// Sweeps a 0.22-radius capsule from the collider's centre to 0.98 below its bottom; e.g.
	/// centre y 1 and bottom y 0 give an end at y -0.98, tested only against WalkableLayer.
	/// </summary>
	bool checkIsGrounded ()
	{
		return Physics.CheckCapsule (PCollider.bounds.center, new Vector3 (PCollider.bounds.center.x, PCollider.bounds.min.y - 0.98f, PCollider.bounds.center.z), 0.22f, WalkableLayer);
	}
		
	/// <summary>
	/// With lossyScale.y 1 at y 0: pTop is at 3 (0+1+2), pMiddle at 2 (0+1+1) and pDown at 0.5
	/// (0+1-0.5).
	/// </summary>
	void setPlayerPoints() {
		float objectHeight = PTransform.lossyScale.y;
		float halfObjectHeight = objectHeight / 2;
		Vector3 pTopOffSet = new Vector3 (0, objectHeight + 1, 0);
		Vector3 pDownOffset = new Vector3 (0, 0.5f, 0);
		Vector3 pMiddlePointOffset = new Vector3 (0, halfObjectHeight + 0.5f, 0);
		pTop = PTransform.position + Vector3.up + pTopOffSet;
		pMiddle = PTransform.position + Vector3.up + pMiddlePointOffset;
		pDown = PTransform.position + Vector3.up - pDownOffset;
	}

	/// <summary>
	/// During a Jump-tagged state gravity waits until 65% of the clip; otherwise airborne frames
	/// get gravity plus fall handling, and any forward movement outside a jump adds gravity again,
	/// so an airborne forward-moving body gets it twice per step.
	/// </summary>
	void FixedUpdate() {
		if (IsDead) { return; }

		if (startedJump) {
			if (currentStateInfoTag (0) == JumpHashTag) {
				float animationtime = currentAnimationTime (0);
				if (animationtime > 0.65f) {
					ApplyGravity ();
				}

			} else {
				startedJump = false;
			}
		} else if (!IsGrounded) {
			ApplyGravity ();
			FallLand ();
		} else {
			FallLand ();
		}
		if (!startedJump && CurrentSpeed > 0) {
			ApplyGravity ();
		}
	}
		
	/// <summary>
	/// Yaw is -0.8 times the camera's AimX, e.g. AimX 50 gives -40 degrees; pitch and roll are
	/// forced to zero.
	/// </summary>
	void ProcessCharacterRotation ()
	{
		if (PTransform == null) { return; }
		if (processCharRotation) {
			PTransform.localEulerAngles = new Vector3 (0f, cameraX * -0.8f, 0f);
		}
	}
	/// <summary>
	/// Forward speed eases 9% per frame toward input (0, 0.09, 0.1719 … for input 1) and snaps to
	/// zero inside ±0.01 once input stops; while turning in place the raw input is used instead.
	/// </summary>
	void ApplySpeed() {
		float speed = Input.GetAxis ("Vertical") + touchdir.y;
		if (!CanTurn) {
			if (speed != 0) {
				CurrentSpeed = Mathf.Lerp (CurrentSpeed, speed, 0.09f);
			} else if (CurrentSpeed < -0.01f || CurrentSpeed > 0.01f) {
				CurrentSpeed = Mathf.Lerp (CurrentSpeed, 0, 0.09f);
			} else {
				CurrentSpeed = 0;
			}
		} else {
			CurrentSpeed = speed;
		}
		CurrentHorizontalSpeed = Mathf.Lerp (CurrentHorizontalSpeed, (Input.GetAxis ("Horizontal") + touchdir.x), 0.2f);
		PAnimator.SetFloat ("VerticalSpeed", CurrentSpeed);
		PAnimator.SetFloat ("HorizontalSpeed", CurrentHorizontalSpeed);
		TurnRate = Mathf.Lerp (TurnRate, Input.GetAxis ("Mouse X"), 0.1f);
		PAnimator.SetFloat ("TurnRate", TurnRate);
			
		if (PAnimator.GetBool ("Crouch") != IsCrouched) {
			PAnimator.SetBool ("Crouch", IsCrouched);
		}
	}
		
	/// <summary>
	/// In the Fall state the force keeps the current x velocity and pushes forward by
	/// 3×CurrentSpeed, applied in world and local space; otherwise it is straight down, doubled by
	/// a local push while moving forward.
	/// </summary>
	void ApplyGravity() {
		if (currentStateInfoTag (0) == FallHashTag) {
			Vector3 GravityDir = new Vector3 (PRigidBody.velocity.x, -1, (CurrentSpeed * 3));
			PRigidBody.AddForce (GravityDir * GravityForce);
			PRigidBody.AddRelativeForce (GravityDir * GravityForce);
		} else {
			Vector3 GravityDir = new Vector3 (0, -1, 0);
			PRigidBody.AddForce (GravityDir * GravityForce);
			if (CurrentSpeed > 0) {
				PRigidBody.AddRelativeForce (GravityDir * GravityForce);
			}
		}
	}
		
	/// <summary>
	/// Falling means off the ground and not rolling. wasFalling latches until the Land-tagged state
	/// plays, which also clears the Land request, so Land is raised once per fall and canInteract
	/// stays false until then.
	/// </summary>
	void FallLand() {
		bool fall = false;
		if (!IsGrounded && currentStateInfoTag (0) != RollHashTag) {
			landed = false;
			fall = true;
		}
		if (fall && !wasFalling) {
			wasFalling = true;
		}
		if (PAnimator.GetBool("Fall") != fall) {
			PAnimator.SetBool ("Fall", fall);
		}
		if (wasFalling && IsGrounded) {
			if (!landed && !PAnimator.GetBool("Land")) {
				landed = true;
				PAnimator.SetBool ("Land", true);
			}
			if (currentStateInfoTag (0) == LandHashTag) {
				PAnimator.SetBool ("Land", false);
				wasFalling = false;
			}
		}
	}
		
	/// <summary>
	/// Resolves aim, grenade, shooting, melee, weapon switching, interaction keys, cover exits,
	/// healing, rolling and turning in place from the current flags.
	/// </summary>
	void HandleInput() {
		if (IsDead) { return; }		

		bool aimHandled = false;
		if (target.OnTouchPress () || Input.GetButton ("Fire2")) {
			// Aiming needs a weapon, solid footing, and no roll, cover, vault or heal on layers 0
			// and 2. Otherwise aimHandled stays false and the previous aim state stays until the
			// touch or Fire2 is released.
			if (WeaponId > 0 && !wasFalling && IsGrounded && !isPassingOver && !IsInCover && currentStateInfoTag (0) != RollHashTag && !isRolling && currentStateInfoTag (2) != HealHashTag && currentStateInfoTag (0) != CoverHashTag) {
				// Crouch toggles only while aiming; losing aim clears it below.
				if (Input.GetKeyDown (KeyCode.C) ) {
					IsCrouched = !IsCrouched;		
				}

				// With no weapon selected or a melee weapon, the player neither aims nor holds a
				// grenade.
				if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.BulletType != TPSA_BulletType.Type.Melee) {
					if (Input.GetMouseButtonDown (2) || touchZoom.OnTouchRelease ()) {
					
						if (PWController.CurrentSelectedWeapon.UseScope) {
							print ("c");
							PWController.ActivateScope =	!PWController.ActivateScope;
						}
					}

					// A grenade weapon sets the grenade flag instead of aim, which drives the arc
					// line in Update.
					if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade) {
						IsAimed = false;
						IsHoldingGrenade = true;
					} else {
						IsHoldingGrenade = false;
						IsAimed = true;
					}

				} else {
					IsHoldingGrenade = false;
					IsAimed = false;
				}
				aimHandled = true;
			}

		}
		// The release is acted on only when the held branch did not run this frame, which is
		// always true on the frame the button comes up.
		if (!aimHandled) {
			if (target.OnTouchRelease() || Input.GetButtonUp ("Fire2")) {
				print ("a");
				IsCrouched = false;
			IsAimed = false;
			IsHoldingGrenade = false;
		}
	}

		// Grenades count as melee here, so they use the melee attack branch rather than aimed
		// fire.
		if (PWController.CurrentSelectedWeapon != null) {
				if( PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Melee || PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade) {
					UseMelee = true;
				} else {
					UseMelee = false;
				}
		} else {
			UseMelee = false;
		}
		
		if (!IsAimed) { IsCrouched = false; }
		bool shootHandled = false;
		// Aimed fire also needs the player out of cover and the weapon not reporting
		// ReachMinimumDistance.
		if (IsAimed && !IsInCover && !PWController.ReachMinimumDistance) {
			if (touchShoot.OnTouchPress () || Input.GetButton ("Fire1")) {
				if (currentStateInfoTag (0) != RollHashTag && currentStateInfoTag (0) != CoverHashTag && currentStateInfoTag (2) != HealHashTag) {
					if (PWController.CurrentSelectedWeapon.BulletsLeft > 0) {
						// Fire rate: with ShootTimeout 0.1 at time 5.0, the next shot is allowed
						// after 5.1.
						if (lastShootTime < Time.time) {
							lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
							PWController.WhileShooting ();
							IsShooting = true;
						}
					} else {
						IsShooting = false;
						if (PWController.CurrentSelectedWeapon.BulletBoxCount > 0) {
							Debug.Log ("Reload");	
							PWController.WhileReloading ();
						} else {
							PWController.WhileShooting ();
						}
					}
					shootHandled = true;
				}
			}
		}

		// A throw starts only while holding a grenade and outside the Grenade state, and the
		// projectile is released by the coroutine 0.09 s later.
		if (!shootHandled) {
			IsShooting = false;

			if(!IsAimed && PWController.CurrentSelectedWeapon != null && UseMelee){
				if (touchShoot.OnTouchPress () || Input.GetButton ("Fire1")) {
					if (PWController.CurrentSelectedWeapon.BulletType == TPSA_BulletType.Type.Grenade) {
						if (lastShootTime < Time.time && IsHoldingGrenade) {
							if (currentStateInfoTag (0) != GrenadeHashTag) {
								lastShootTime = Time.time + PWController.CurrentSelectedWeapon.ShootTimeout;
								IsAttacking = true;
								StartCoroutine(waitThrowGrenade());
							}
						} else {
							IsAttacking = false;
						}
					} else {
						IsAttacking = true;
					}
				} else {
					IsAttacking = false;
				}
			} else {
				IsAttacking = false;
			}
		}

		if (PAnimator.GetBool ("UseMelee") != UseMelee) {
			PAnimator.SetBool("UseMelee", UseMelee);
		}
	
		// While a grenade is held the Shoot parameter follows the throw attack rather than gun
		// fire.
		if (IsHoldingGrenade) {
			if (PAnimator.GetBool ("Shoot") != IsAttacking) {
				PAnimator.SetBool("Shoot", IsAttacking);
			}
		} else {
			if (PAnimator.GetBool ("Shoot") != IsShooting) {
				PAnimator.SetBool("Shoot", IsShooting);
			}
		}

		if (PAnimator.GetBool ("Attack") != IsAttacking) {
			PAnimator.SetBool("Attack", IsAttacking);
		}

		if (PAnimator.GetBool ("Heal") != IsHealing) {
			PAnimator.SetBool("Heal", IsHealing);
		}
		
		if (Input.GetKeyDown (KeyCode.Alpha1)) {
			PWController.SelectPrevWeapon ();	
		}
		if (weponchange.OnTouchRelease () || Input.GetKeyDown (KeyCode.Alpha2)) {
			PWController.SelectNextWeapon ();
		}
		
		// E both tries a pickup and tries a vault, each gated by canInteract.
		if (CanPickup && Input.GetKeyDown (KeyCode.E) && canInteract ()) {
			PickObject ();
		}
		
		if (Input.GetKeyDown (KeyCode.E) && canInteract ()) {
			StepOver ();
		}
		
		if (Input.GetKeyDown (KeyCode.X) && canInteract ()) {
			Cover ();
		}
		
		// Cover state is sampled before the exits so a Space press that leaves cover does not also
		// start a roll.
		bool wasInCover = IsInCover;
		if (IsInCover) {
			// At the edge of cover, W steps out and Space evades sideways, and while moving
			// sideways only one of them is honoured per frame; away from the edge only S leaves.
			if (reachCoverLimit) {
				if (CurrentHorizontalSpeed != 0) {
					if (Input.GetKeyDown (KeyCode.W)) {
						Uncover (false);
					} else if (Input.GetKeyDown (KeyCode.Space)) {
						Uncover (true);
					}
				} else {
					if (Input.GetKeyDown (KeyCode.W)) {
						Uncover (false);
					}
					if (Input.GetKeyDown (KeyCode.Space)) {
						Uncover (true);
					}
				}
			} else {
				if (Input.GetKeyDown (KeyCode.S)) {
					Uncover (false);
				}
			}
		}
		
		if (Input.GetKeyDown (KeyCode.G) && canInteract ()) {
			Heal ();
		}
		
		if (Input.GetKeyDown (KeyCode.Space) && canInteract () && !wasInCover) {
			Roll ();
		}
		// Turning in place needs no aim, nonzero mouse turn, no attack and both speeds within
		// ±0.1; backing up with LeftShift also allows it.
		if (!IsAimed) {
			if (TurnRate != 0 && !IsAttacking && CurrentSpeed < 0.1f && CurrentSpeed > -0.1f && CurrentHorizontalSpeed < 0.1f && CurrentHorizontalSpeed > -0.1f) {
				CanTurn = true;
			}	else if (CurrentSpeed < 0 && Input.GetKey(KeyCode.LeftShift)) {
				CanTurn = true;
			} else {
				CanTurn = false;
			}
		} else {
			CanTurn = false;
		}
	}	
			
	/// <summary>
	/// A ray from pMiddle must hit within 0.5; the body then faces into the surface, rotation
	/// freezes, and the camera rotates freely.
	/// </summary>
	void Cover() {
		if (IsInCover) { return; }
		setPlayerPoints ();
		if (Physics.Raycast (pMiddle, PTransform.forward, out coverHit, 0.5f)) {	
			PTransform.forward = -coverHit.normal;
			processCharRotation = false;
			PCamera.SetFreeRotation (true);
			IsInCover = true;
			PAnimator.SetBool ("StartCover", true);
			PAnimator.SetBool ("InCover", true);
			PAnimator.SetInteger ("EvadeSide", 0);
		}
	}
		
	/// <summary>
	/// Evading picks a side only when horizontal speed is beyond ±0.1, else 0; wasUncovering lets
	/// WaitUncover restore rotation later.
	/// </summary>
	void Uncover(bool Evade) {
		if (!IsInCover) { return; }
		wasUncovering = true;
		IsInCover = false;
		int evadeSide = 0;
		if (Evade) {
			if (CurrentHorizontalSpeed > 0.1f) {
				evadeSide = 1;
			} else if (CurrentHorizontalSpeed < -0.1f) {
				evadeSide = -1;
			}
		}
		PAnimator.SetInteger ("EvadeSide", evadeSide);
		PAnimator.SetBool ("InCover", false);
	}
		
	/// <summary>
	/// While the StartCover state plays, VerticalSpeed damps to zero and the one-shot StartCover
	/// request is cleared.
	/// </summary>
	void WaitStartCover() {
		if (!IsInCover || IsDead) { return; }
		if (StartCoverHashTag == currentStateInfoTag (0)) {
			PAnimator.SetFloat ("VerticalSpeed", 0f, 5f, Time.deltaTime);
			if (PAnimator.GetBool ("StartCover")) {
				PAnimator.SetBool ("StartCover", false);
			}
		}
	}
		
	/// <summary>
	/// Rotation and camera are restored once the Cover-tagged state passes 15% after leaving cover.
	/// </summary>
	void WaitUncover() {
		if (IsInCover || !wasUncovering || IsDead) { return; }
		if (CoverHashTag == currentStateInfoTag (0)) {
			float animationTime = currentAnimationTime (0);
			if (animationTime > 0.15f) {
				wasUncovering = false;
				processCharRotation = true;
				PCamera.SetFreeRotation (false);
			}
		}
	}
		
	/// <summary>
	/// Rays 0.9 to each side and 0.8 up test 1 unit forward. A miss marks that edge: side speed
	/// damps and CoverSide is set, the left test winning if both miss. Moving back away from that
	/// edge clears the limit. Past 2.778 from the wall point the body creeps forward at 1.2 units
	/// per second.
	/// </summary>
	void LimitCoverMovement() {
		if (!IsInCover || wasUncovering) { return; }
		Vector3 rightPoint = PTransform.position + PTransform.right * 0.9f;
		rightPoint.y += 0.8f;
		Vector3 leftPoint = PTransform.position + -PTransform.right * 0.9f;
		leftPoint.y += 0.8f;

		bool reachCover = false;
		RaycastHit hit;
		if (!Physics.Raycast (rightPoint, PTransform.forward, out hit, 1f)) {
			reachCover = true;
			PAnimator.SetFloat ("HorizontalSpeed", 0, 0.9f, Time.deltaTime);
			PAnimator.SetInteger ("CoverSide", 1);
			if (CurrentHorizontalSpeed < -0.05f) {
				reachCover = false;
			}
		}
		if (!Physics.Raycast (leftPoint, PTransform.forward, out hit, 1f)) {
			reachCover = true;
			PAnimator.SetFloat ("HorizontalSpeed", 0, 0.9f, Time.deltaTime);
			PAnimator.SetInteger ("CoverSide", -1);
			if (CurrentHorizontalSpeed > 0.05f) {
				reachCover = false;
			}
		}
		setPlayerPoints ();
		if (Physics.Raycast (pMiddle, PTransform.forward, out coverHit, 1.5f)) {
			float objectDistance = Vector3.Distance (PTransform.position, coverHit.point);
			if (objectDistance > 2.778f) {
				PTransform.Translate (new Vector3 (0, 0, 1.2f) * Time.deltaTime);
			}
		}
		if (!reachCover) {
			PAnimator.SetInteger ("CoverSide", 0);
		}
		reachCoverLimit = reachCover;
	}
		
	IEnumerator waitThrowGrenade() {
		yield return new WaitForSeconds (0.09f);
		ThrowGrenade ();
	}
		
	void ThrowGrenade() {
		PWController.WhileShooting ();
	}
		
	public Vector3 GetStartingVelocity() {
		return startingVelocity;
	}
		
	/// <summary>
	/// Samples up to 180 physics steps and raycasts each segment, so the line stops at the first
	/// surface the arc would meet.
	/// </summary>
	void UpdatePredictionLine() {
		PredictionLine.SetVertexCount (180);
		Vector3 startpos = PCamera.LookAt.position;
		for (int i = 0; i < 180; i++) {
			Vector3 lastPos = GetTrajectoryPoint (PCamera.LookAt.position, startingVelocity, i, 1, new Vector3 (0, -9.8f, 0));
			Vector3 dir = lastPos - startpos;
			dir.Normalize ();
			float dist = Vector3.Distance (lastPos, startpos);
			RaycastHit hit;
			if (Physics.Raycast (startpos, dir, out hit, dist)) {
				PredictionLine.SetPosition (i, hit.point);
				//check if the raycast has hit something, and then chop off the remainder of the line renderer
				PredictionLine.SetVertexCount (i + 1);
				break;
			}
			startpos = lastPos;
			PredictionLine.SetPosition (i, lastPos);
		}
	}
		
	Vector3 GetTargetPosition() {
		// Raises the aim target by 1.8 in y only, so the target point stays above the aimed point.
		return new Vector3(PCamera.AimTarget.position.x, PCamera.AimTarget.position.y + 1.8f, PCamera.AimTarget.position.z);
	}
		
	/// <summary>
	/// Closed form of stepping velocity and gravity once per fixed step: start + n·v·dt +
	/// (n²+n)/2·g·dt². With dt 0.02, n 50 and g -9.8 the drop is 1275 × 0.00392, about 5.0.
	/// </summary>
	Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity) {
        
		float physicsTimestep = Time.fixedDeltaTime;
		Vector3 stepVelocity = initialVelocity * physicsTimestep;
		Vector3 stepGravity = gravity * physicsTimestep * physicsTimestep;
		return startingPosition + timestep * stepVelocity + ((timestep * timestep + timestep) * stepGravity) / 2f; 
	}
		
	/// <summary>
	/// Inverts GetTrajectoryPoint so step lobTime lands on the target: v = (target − start −
	/// (n²+n)/2·g·dt²) / n / dt. With dt 0.02, airTime is 50 steps and lob 0.75 gives 37.5.
	/// </summary>
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob, Vector3 gravity) {
		float physicsTimestep = Time.fixedDeltaTime;
		float airTime = Mathf.Ceil(1 / physicsTimestep);
		float lobTime = lob * airTime;
		Vector3 stepGravity = physicsTimestep * physicsTimestep * gravity;

		Vector3 velocity = (startingPosition + ((lobTime * lobTime + lobTime) * stepGravity) / 2f - targetPosition) * (-1f) / lobTime;
		velocity /= physicsTimestep;
		return velocity;
	}
		
	/// <summary>
	/// Sideways movement drops aim and weapon; side is -1 or 1 beyond ±0.1, else 0 for a forward
	/// roll.
	/// </summary>
	void Roll() {
		if (isRolling || IsInCover) { return; }
		int rollSide = 0;
		isRolling = true;
		RollingStarted = isRolling;
        
		if (CurrentHorizontalSpeed != 0) {
			IsAimed = false;
			IsHoldingWeapon = false;
			if (CurrentHorizontalSpeed < -0.1f) {
				rollSide = -1;
			} else if (CurrentHorizontalSpeed > 0.1f) {
				rollSide = 1;
			}
		}
		IsInCover = false;
		PAnimator.SetInteger ("RollSide", rollSide);
		PAnimator.SetBool ("Roll", isRolling);
	}
		
	/// <summary>
	/// The request clears when the Roll state is reached; until then RollingStarted keeps
	/// WeaponCheck from raising the weapon.
	/// </summary>
	void WaitRoll() {
		if (isRolling && currentStateInfoTag (0) == RollHashTag) {
			isRolling = false;
			PAnimator.SetBool ("Roll", isRolling);
			RollingStarted = false;
		} else if (isRolling) {
			RollingStarted = true;
		}
	}
		
	/// <summary>
	/// Raises the animator bool named by the obstacle's jump type and freezes rotation for the
	/// vault.
	/// </summary>
	void StepOver() {
		if (isPassingOver) {
			return;
		}
		bool passOverObject = CheckOrPassOverObstacle ();
		if (!passOverObject) { return; }
		processCharRotation = false;
		PCamera.SetFreeRotation (true);
		isPassingOver = passOverObject;
		PAnimator.SetBool (jumpType, passOverObject);	
	}
		
	/// <summary>
	/// A low ray within 1 must hit a TPSA_JumpObject. jumpHeight is the body y plus half the
	/// player's scale minus half the obstacle's, e.g. both scale 1 at y 0 gives 0, and JumpOver
	/// adds 0.8 to reach 0.8. JumpOver and StepUp need the middle ray clear, while JumpWall needs
	/// it blocked and the top ray clear.
	/// </summary>
	bool CheckOrPassOverObstacle() {
		if (isPassingOver) { return false; }
		RaycastHit hit;
		float reachDistance = 1f;
		float objectHeight = PTransform.lossyScale.y;
		float halfObjectHeight = objectHeight / 2;
		setPlayerPoints ();
		if (Physics.Raycast (pDown, PTransform.forward, out hit, reachDistance)) {
			if (hit.collider == null) { return false; }
			Vector3 lowNormal = hit.normal;

			TPSA_JumpObject obj = hit.transform.GetComponent<TPSA_JumpObject> ();
			if (obj == null) { return false; }
			string objectJumpType = System.Enum.GetName (typeof(TPSA_Jump.Type), obj.JumpType);

			if (objectJumpType.Length > 1) {
				float halfObstacleHeight = hit.transform.lossyScale.y / 2;
				jumpHeight = halfObjectHeight - halfObstacleHeight;
				jumpHeight = PTransform.position.y + jumpHeight;
				jumpType = objectJumpType;
			
				bool middleCheck = Physics.Raycast (pMiddle, PTransform.forward, out hit, reachDistance);
				if (!middleCheck && jumpType == "JumpOver") {
					jumpHeight += 0.8f;
					// A missed ray leaves hit at its default, so the facing comes from the low ray's
					// normal, kept above.
					PTransform.forward = -lowNormal;
					return true;
				} else if (!middleCheck && jumpType == "StepUp") {
					jumpHeight += 0.2f;
					PTransform.forward = -lowNormal;
					return true;
				}
							
				bool topCheck = Physics.Raycast (pTop, PTransform.forward, out hit, reachDistance);
				if(!topCheck && middleCheck && jumpType == "JumpWall"){
					PTransform.forward = -lowNormal;
					return true;
				}
			}
		}
		return false;
	}
		
	/// <summary>
	/// Each frame in the Jump state it lifts the body, marks the jump started (StepUp waits for
	/// positive clip time), clears the request and checks for the end.
	/// </summary>
	void WaitStepOver() {
		if (currentStateInfoTag (0) == JumpHashTag) {
			ApplyJumpHeight ();
			if (!startedJump) {
				if (jumpType == "StepUp") {
					float animationtime = currentAnimationTime (0);
					if (animationtime > 0) {
						startedJump = true;
					}
				} else {
					startedJump = true;
				}
			}
			isPassingOver = true;
			PAnimator.SetBool (jumpType, false);
			StepOverEnd ();
		}
	}
		
	/// <summary>
	/// Pulls 9% of the way to jumpHeight per frame, only during the first 10% of the clip.
	/// </summary>
	void ApplyJumpHeight() {
		float animationtime = currentAnimationTime (0);
		if (animationtime > 0 && animationtime < 0.1f) {
			Vector3 newPos = new Vector3 (PTransform.position.x, jumpHeight, PTransform.position.z);
			PTransform.position = Vector3.Lerp (PTransform.position, newPos, 0.09f);
		}
	}
		
	/// <summary>
	/// The capsule shrinks to 0.15 for the first 30% so it clears the obstacle, and its height,
	/// rotation and camera are restored after 60%.
	/// </summary>
	void StepOverEnd() {
		if (currentStateInfoTag (0) == JumpHashTag) {
			float animationtime= currentAnimationTime(0);
			if (animationtime > 0 && animationtime < 0.3f) {
                PCollider.height = 0.15f;
			}

			if (animationtime > 0.6f) {
				if (isPassingOver) {
					isPassingOver = false;
				}
				PCollider.height = oldColliderHeight;
				processCharRotation = true;
				PCamera.SetFreeRotation (false);
			}
		}
	}
		
	/// <summary>
	/// A new target is ignored during a pickup animation, and null keeps the old one.
	/// </summary>
	public void SetPickObject(TPSA_PickObject obj) {
		if (isPickingObject) { return; }	
		if (obj != null) {			
			objectToPickup = obj;
		}
	}
		
	/// <summary>
	/// Builds the animator bool from the pick position's name, e.g. Middle gives PickMiddle;
	/// WaitPickObject clears all three.
	/// </summary>
	void PickObject() {
		if (!CanPickup) { return; }
		string objectPosition ="Down";
		if (objectToPickup != null) {
			objectPosition = System.Enum.GetName (typeof(TPSA_PickPosition.Position), objectToPickup.PickPosition);
			if (!PAnimator.GetBool ("Pick" + objectPosition)) {
				PAnimator.SetBool ("Pick" + objectPosition, true);
			}
		}
	}
		
	void WaitPickObject() {
		if (currentStateInfoTag (0) == PickObjectHashTag) {
			isPickingObject = true;
			PAnimator.SetBool ("PickDown", false);
			PAnimator.SetBool ("PickMiddle", false);
			PAnimator.SetBool ("PickUp", false);
			PickUpEnd ();
		} else {
			if (isPickingObject) {
				isPickingObject = false;
			}
		}
	}
		
	/// <summary>
	/// Past 42% of the clip a weapon replaces the held ones, a bullet box adds ammo, and the object
	/// is destroyed; clearing objectToPickup stops later frames repeating it.
	/// </summary>
	void PickUpEnd() {
		if (currentStateInfoTag (0) == PickObjectHashTag) {
			if (currentAnimationTime (0) > 0.42f) {
				if (objectToPickup != null && objectToPickup.type == TPSA_Object.Type.Weapon) {
					PWController.DeactivateAllWeapons ();
					PWController.PickUpWeapon (objectToPickup.WeaponId);
					Destroy (objectToPickup.gameObject);
				} else if (objectToPickup != null) {
					if (objectToPickup.type == TPSA_Object.Type.BulletBox) {
						PWController.PickBulletBox (objectToPickup.Quantity, objectToPickup.BulletType);
					}
					Destroy (objectToPickup.gameObject);
				}
				CanPickup = false;
				objectToPickup = null;
			}
		}
	}
	
	/// <summary>
	/// Refuses at full health, with no bandages, or while a heal is pending.
	/// </summary>
	void Heal() {
		if (Bandages <= 0 || Health == MaxHealth) { return; }
		if (wasHealing) { return; }
		wasHealing = true;
		IsHealing = true;
	}
		
	/// <summary>
	/// Before 53% of the heal clip the flag stays set; past it one bandage is spent and the flag
	/// clears, so each heal spends only one.
	/// </summary>
	void WaitHeal() {
		if (currentStateInfoTag (2) == HealHashTag) {
			IsHealing = false;
			float animationtime = currentAnimationTime (2);
			if (animationtime > 0.53f) {
				if (wasHealing) {
					UseBandage ();
				}
				wasHealing = false;
			} else {
				wasHealing = true;
			}
		}
	}
		
	/// <summary>
	/// Adds half of MaxHealth, capped: 30 of 100 becomes 80, and 70 becomes 100.
	/// </summary>
	void UseBandage() {
		if (Bandages > 0) {
			Bandages--;
			Health += MaxHealth / 2;
			if (Health > MaxHealth) { Health = MaxHealth; }
		}
	}
		
	/// <summary>
	/// The animator weapon drops to 0 while busy or rolling. IsHoldingWeapon, which drives the arm
	/// IK, needs a weapon with LeftHandIK and no pickup, vault, fall, heal or roll in progress.
	/// </summary>
	void WeaponCheck() {
		if (!canInteract () || currentStateInfoTag (0) == RollHashTag) {
			PAnimator.SetInteger ("Weapon", 0);
		} else {
			if (PAnimator.GetInteger ("Weapon") != WeaponId) {
				PAnimator.SetInteger ("Weapon", WeaponId);
			}
		}
		if (WeaponId > 0 && currentStateInfoTag (1) != NoWeaponHashTag && !isPickingObject && !isPassingOver && !wasFalling && IsGrounded && !wasHealing && currentStateInfoTag (2) != HealHashTag && !RollingStarted && currentStateInfoTag (0) != RollHashTag) {
			if (PWController.CurrentSelectedWeapon != null && PWController.CurrentSelectedWeapon.LeftHandIK != null) {
				IsHoldingWeapon = true;
			} else {
				IsHoldingWeapon = false;
			}
		} else {
			IsHoldingWeapon = false;
		}
		if (PAnimator.GetBool ("CantAim") != PWController.ReachMinimumDistance) {
			PAnimator.SetBool ("CantAim", PWController.ReachMinimumDistance);
		}
	}
		
	/// <summary>
	/// False during any pickup, vault, fall or heal, or while airborne, so most actions wait until
	/// these finish.
	/// </summary>
	bool canInteract() {
		if (IsDead) { return false; }
		if (isPickingObject || isPassingOver || wasFalling || !IsGrounded || wasHealing || IsHealing) { return false; }
		if (currentStateInfoTag (0) == PickObjectHashTag || currentStateInfoTag (2) == HealHashTag) { return false; }
		return true;
	}

	int currentStateInfoTag(int layer) {
		return PAnimator.GetCurrentAnimatorStateInfo (layer).tagHash;
	}
		
	/// <summary>
	/// Normalized time: 0 at clip start and 1 at its end.
	/// </summary>
	float currentAnimationTime(int layer) {
		return PAnimator.GetCurrentAnimatorStateInfo (layer).normalizedTime;
	}
		
	/// <summary>
	/// Damage passes to the weapon controller only while attacking or settled in the Attack state.
	/// </summary>
	public void HitEnemyWithMelee(GameObject gm, RaycastHit hit) {
		if (IsAttacking || (currentStateInfoTag (0) == AttackHashTag && !PAnimator.IsInTransition(0))) {
			PWController.MeleeAttack (gm, hit);
		}
	}
		
	/// <summary>
	/// Hits are ignored while the Hit state plays. The reversed ray is made local, jittered by up
	/// to 0.2, and flattened; a shooter in front gives local z &gt; 0 and HitSide 1, one behind
	/// gives -1, and z of 0 keeps 1.
	/// </summary>
	public void ReceiveDamage(TPSA_Damage dmg) {
		if (IsDead) { return; }
		if (currentStateInfoTag (0) == HitHashTag) { return; }
			if (Health > 0) {
				Health -= dmg.Damage;
				Vector3 hitdir = -dmg.ray.direction;
				hitdir = PTransform.InverseTransformDirection (hitdir);
				hitdir += Random.insideUnitSphere * 0.2f;
				hitdir.y = 0;
				hitdir = hitdir.normalized;
				int hitSide = 1;
				if (hitdir.z > 0) {
					hitSide = 1;
				}
				if (hitdir.z < 0) {
					hitSide = -1;
				}

				if (!PAnimator.GetBool ("GetHit") && currentStateInfoTag (0) != HitHashTag) {
					PAnimator.SetInteger ("HitSide", hitSide);
					PAnimator.SetBool ("GetHit", true);
				}
				if (Health <= 0) {
					Die ();	
				}
			} else {
				Die ();
			}
	}
		
	/// <summary>
	/// Entering the Hit state cancels aim, grenade, cover, healing and attack and resets their
	/// animator flags.
	/// </summary>
	void WaitHit() {
		if (currentStateInfoTag(0) == HitHashTag) {
			IsHoldingGrenade = false;
			IsAimed = false;
			wasHealing = false;
			wasUncovering = false;
			IsAttacking = false;
			IsInCover = false;
			processCharRotation = true;
			PCamera.SetFreeRotation (false);
			PAnimator.SetBool ("Grenade", false);
			PAnimator.SetBool ("StartCover", false);
			PAnimator.SetBool ("InCover", false);
			PAnimator.SetBool ("GetHit", false);	
		}
	}
	
		/// <summary>
		/// Poses the ragdoll by copying each bone's position and rotation from the first player
		/// transform with the same name, then reports failure and deactivates the player, which
		/// ends its updates.
		/// </summary>
		void Die() {
			if (!IsDead) {
				IsDead = true;
				GameObject ragDoll = Instantiate (RagDoll, PTransform.position, PTransform.rotation) as GameObject;
				Transform[] ragDollTransform = ragDoll.GetComponentsInChildren<Transform> ();
				Transform[] currentTransform = PTransform.GetComponentsInChildren<Transform> ();
				for (int i = 0; i < ragDollTransform.Length; i++) {
					for (int j = 0; j < currentTransform.Length; j++) {
						if (currentTransform [j].name.CompareTo (ragDollTransform [i].name) == 0) {
							ragDollTransform [i].position = currentTransform [j].position;
							ragDollTransform [i].rotation = currentTransform [j].rotation;
							break;
						}
					}
				}
				scripts.GetComponent<GAMEStates> ().isfailed ();
				PTransform.gameObject.SetActive (false);
			}
		}		
		
	/// <summary>
	/// Touch controls are drawn only when the game is not paused.
	/// </summary>
	void OnGUI(){

		if(!GAMEStates.ispauseActive)
		{

			touchMove.Draw();									
			touchShoot.Draw();
			touchZoom.Draw();
			target.Draw();
			weponchange.Draw();	
			
		}
	}		
}
