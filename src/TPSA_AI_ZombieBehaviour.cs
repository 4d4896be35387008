/*
 * Drives a melee enemy that wanders until its child eyes or ears pick up the player, then chases
 * with a NavMeshAgent, attacks, screams, flinches, blocks, staggers when wounded and dies. Update
 * reads the Animator's current state tags on layers 0 and 2 each frame. Once a tagged state has
 * been entered, it clears the matching one-shot bool, plays that state's sound and lands at most
 * one bite per attack. StatusUpdate chooses between Idle and Following and sets the agent's speed
 * and whether it moves the transform. ReceiveDamage, reached by message, lowers Life and sets the
 * wounded, block and hit parameters. FixedUpdate counts down the post-attack cooldown and pushes
 * the body down while it moves.
 */
using System;
using System.Collections;
using UnityEngine;

public class TPSA_AI_ZombieBehaviour : MonoBehaviour
{
	/// <summary>
	/// Idle walks at WalkSpeed and plays idle sounds; Following runs at RunSpeed and chases.
	/// Starting an attack drops status back to Idle.
	/// </summary>
	public enum Status
	{
		Idle,
		Following
	}

	public bool IsDead;

	/// <summary>
	/// Each non-Metal hit lowers it. At 100 or below the enemy is wounded once, and at 0 or below
	/// it dies. With the default of 60, the very first counted hit already passes the wounded
	/// check.
	/// </summary>
	public float Life = 60f;

	public Transform SelfTransform;

	public float RunSpeed = 3.5f;

	public float WalkSpeed = 1f;

	public float AttackDistance = 3f;

	public float GravityForce = 70f;

	public TPSA_AI_ZombieBehaviour.Status status;

	public AudioSource Mounth;

	public Rigidbody AIRigidBody;

	public Transform AttackTarget;

	public float CurrentSpeed;

	public bool SawOrHeardTarget;

	[NonSerialized]
	public float lookWeight;

	[NonSerialized]
	public Transform targetInSight;

	public Collider[] Colliders;

	/// <summary>
	/// Seconds loaded into idleAfterAttackTimeCounter when an attack starts; FixedUpdate counts it
	/// down by fixedDeltaTime.
	/// </summary>
	public float idleTimeAfterAttack = 10f;

	public float Damage = 20f;

	[NonSerialized]
	public HeadLookController HeadLook;

	public AudioClip HitAudio;

	public AudioClip DieAudio;

	public AudioClip AttackAudio;

	public AudioClip ScreamAudio;

	public AudioClip[] IdleAudio;

	private TPSA_AI_Eyes Eyes;

	private TPSA_AI_Ears Ears;

	private Vector3 targetPosition;

	private NavMeshAgent agent;

	private Animator animator;

	private float idleAfterAttackTimeCounter;

	/// <summary>
	/// Set by Attack after damage is sent and cleared in Update once the Attack-tagged state is
	/// left, so each attack state deals damage at most once.
	/// </summary>
	[HideInInspector]
	public bool hitPlayer;

	/// <summary>
	/// Set on the first frame of a hit reaction; the next Update turns it into one random scream
	/// roll.
	/// </summary>
	private bool checkScream;

	/// <summary>
	/// Once true, no further random screams are rolled.
	/// </summary>
	private bool screamed;

	private int howManyDamages;

	/// <summary>
	/// Set by the first hit taken while unaware; the hit reaction then forces a scream and a chase.
	/// </summary>
	private bool activateScreamAndFollow;

	/// <summary>
	/// Once true, StatusUpdate locks on to the Player-tagged object every frame; nothing in this
	/// class sets it back to false.
	/// </summary>
	private bool goFindPlayer;

	private float idleAudioTime;

	private bool isAttacking;

	/// <summary>
	/// While true, incoming damage is ignored and the enemy neither turns nor paths; wasWounded
	/// keeps the wounded stagger to a single time.
	/// </summary>
	private bool isWounded;

	private bool wasWounded;

	/// <summary>
	/// Compared with AnimatorStateInfo.tagHash, so Animator states must carry these exact tags.
	/// </summary>
	private static int AttackHashTag = Animator.StringToHash("Attack");

	private static int ScreamHashTag = Animator.StringToHash("Scream");

	private static int HitHashTag = Animator.StringToHash("Hit");

	private static int DieHashTag = Animator.StringToHash("Die");

	private static int WoundedHash = Animator.StringToHash("Wounded");

	private void Start()
	{
		this.SelfTransform = base.transform;
		this.AIRigidBody = base.gameObject.GetComponent<Rigidbody>();
		this.Eyes = base.GetComponentInChildren<TPSA_AI_Eyes>();
		this.Ears = base.GetComponentInChildren<TPSA_AI_Ears>();
		this.Mounth = base.GetComponentInChildren<AudioSource>();
		this.targetPosition = base.transform.position;
		this.agent = base.GetComponent<NavMeshAgent>();
		this.agent.updateRotation = true;
		// The agent starts without moving the transform; StatusUpdate turns position updates on
		// only while chasing.
		this.agent.updatePosition = false;
		this.animator = base.GetComponent<Animator>();
		this.HeadLook = base.gameObject.GetComponent<HeadLookController>();
	}

	private void Update()
	{
		if (!GAMEStates.ispauseActive)
		{
			// While dead, every action bool is forced off each frame so no other state can be
			// entered over the death animation.
			if (this.Life <= 0f)
			{
				if (this.animator.GetBool("Block"))
				{
					this.animator.SetBool("Block", false);
				}
				if (this.animator.GetBool("Wounded"))
				{
					this.animator.SetBool("Wounded", false);
				}
				if (this.animator.GetBool("GetHit"))
				{
					this.animator.SetBool("GetHit", false);
				}
				if (this.animator.GetBool("Scream"))
				{
					this.animator.SetBool("Scream", false);
				}
				if (this.animator.GetBool("Attack"))
				{
					this.animator.SetBool("Attack", false);
				}
				this.Eyes.Active = false;
				this.Ears.Active = false;
				// Die is cleared once the Die-tagged state is playing, so the death animation is
				// not started again.
				if (this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.DieHashTag && this.animator.GetBool("Die"))
				{
					this.animator.SetBool("Die", false);
				}
			}
			else
			{
				this.SetupAgentLocomotion();
				this.StatusUpdate();
				if (this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.AttackHashTag)
				{
					// isAttacking becomes true only after 1% of the attack clip has played, and
					// Attack refuses to deal damage before then.
					if (this.currentAnimationTime(0) > 0.01f)
					{
						this.isAttacking = true;
					}
					else
					{
						this.isAttacking = false;
					}
					// The bite lands once a swing, through Attack, while the target is within reach.
					if (this.isAttacking && !this.hitPlayer && Vector3.Distance(this.AttackTarget.position, this.SelfTransform.position) <= this.AttackDistance)
					{
						this.Attack(this.AttackTarget.gameObject);
					}
					// The Attack bool is cleared just below, so the sound plays only on the first
					// frame the state is seen.
					if (this.AttackAudio != null && this.animator.GetBool("Attack"))
					{
						this.Mounth.PlayOneShot(this.AttackAudio, 1f);
					}
					this.animator.SetBool("Attack", false);
				}
				else
				{
					this.hitPlayer = false;
					this.isAttacking = false;
				}
				if (this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.ScreamHashTag)
				{
					if (this.ScreamAudio != null && this.animator.GetBool("Scream"))
					{
						this.Mounth.PlayOneShot(this.ScreamAudio, 1f);
					}
					this.animator.SetBool("Scream", false);
					this.screamed = true;
					this.activateScreamAndFollow = false;
				}
				// Layer 2 carries the hit reaction. GetHit is still true only on its first frame,
				// so each hit gives one sound and one scream check.
				if (this.currentStateInfoTag(2) == TPSA_AI_ZombieBehaviour.HitHashTag)
				{
					if (this.animator.GetBool("GetHit"))
					{
						this.checkScream = true;
						if (this.HitAudio != null)
						{
							this.Mounth.PlayOneShot(this.HitAudio, 1f);
						}
					}
					this.animator.SetBool("GetHit", false);
					if (this.activateScreamAndFollow)
					{
						this.checkScream = false;
						this.animator.SetBool("Scream", true);
						this.SawOrHeardTarget = true;
						this.status = TPSA_AI_ZombieBehaviour.Status.Following;
						this.goFindPlayer = true;
					}
				}
				if (this.isWounded && this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.WoundedHash)
				{
					if (this.animator.GetBool("Wounded"))
					{
						this.animator.SetBool("Wounded", false);
					}
					if (this.animator.GetBool("Recovered"))
					{
						this.isWounded = false;
					}
				}
				if (!this.screamed && this.checkScream)
				{
					// The integer Range excludes its upper bound and gives 0 to 8. Three of those
					// nine values succeed, so each hit has a one-in-three chance to cause a
					// scream.
					int roll = UnityEngine.Random.Range(0, 9);
					if (roll == 0 || roll == 4 || roll == 8)
					{
						this.animator.SetBool("Scream", true);
					}
					this.checkScream = false;
				}
			}
		}
	}

	private void FixedUpdate()
	{
		if (!GAMEStates.ispauseActive)
		{
			if (this.idleAfterAttackTimeCounter > 0f)
			{
				this.idleAfterAttackTimeCounter -= Time.fixedDeltaTime;
			}
			this.ApplyGravity();
		}
	}

	/// <summary>
	/// Speed eases down over 1.1 seconds when stopping but follows movement within 0.2 seconds.
	/// </summary>
	private void SetupAgentLocomotion()
	{
		if (this.AgentDone())
		{
			this.CurrentSpeed = 0f;
			this.animator.SetFloat("Speed", this.CurrentSpeed, 1.1f, Time.deltaTime);
		}
		else
		{
			this.CurrentSpeed = this.agent.desiredVelocity.magnitude;
			this.animator.SetFloat("Speed", this.CurrentSpeed, 0.2f, Time.deltaTime);
		}
	}

	private int currentStateInfoTag(int layer)
	{
		return this.animator.GetCurrentAnimatorStateInfo(layer).tagHash;
	}

	private float currentAnimationTime(int layer)
	{
		return this.animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;
	}

	private bool AgentDone()
	{
		// While a path is still being computed, remainingDistance is not yet meaningful, so a
		// pending path never counts as arrival.
		return !this.agent.pathPending && this.AgentStopping();
	}

	private bool AgentStopping()
	{
		return this.agent.remainingDistance <= this.agent.stoppingDistance;
	}

	/// <summary>
	/// Runs every living frame. It counts eye hits on Player-tagged colliders, and the last such
	/// hit becomes targetInSight.
	/// </summary>
	private void StatusUpdate()
	{
		int hitsInPerson = 0;
		this.targetInSight = null;
		if (this.Eyes != null)
		{
			if (this.Eyes.frontHits.Count > 0)
			{
				foreach (RaycastHit raycastHit in this.Eyes.frontHits)
				{
					if (raycastHit.collider && raycastHit.collider.tag == "Player")
					{
						hitsInPerson++;
						this.targetInSight = raycastHit.transform;
						this.targetPosition = this.targetInSight.position;
					}
				}
			}
		}
		if (this.SawOrHeardTarget)
		{
			this.Eyes.Active = false;
		}
		if (this.goFindPlayer)
		{
			this.agent.speed = this.RunSpeed;
			this.SawOrHeardTarget = true;
			// Looked up by tag every frame while goFindPlayer is set; a missing Player object
			// makes this throw.
			this.targetInSight = GameObject.FindGameObjectWithTag("Player").transform;
			this.targetPosition = this.targetInSight.position;
			this.status = TPSA_AI_ZombieBehaviour.Status.Following;
		}
		// Only its side effects are used here: it updates targetPosition, goFindPlayer and
		// SawOrHeardTarget.
		this.TargetIsInSight(hitsInPerson);
		if (this.status == TPSA_AI_ZombieBehaviour.Status.Idle)
		{
			this.agent.speed = this.WalkSpeed;
			if (this.IdleAudio.Length > 0 && this.idleAudioTime < Time.time)
			{
				this.idleAudioTime = Time.time + 2.5f;
				this.Mounth.PlayOneShot(this.IdleAudio[UnityEngine.Random.Range(0, this.IdleAudio.Length)]);
			}
		}
		else if (this.status == TPSA_AI_ZombieBehaviour.Status.Following)
		{
			this.agent.speed = this.RunSpeed;
			float distance = Vector3.Distance(this.targetPosition, this.SelfTransform.position);
			// Dot product of forward and the direction to the target: 1 when facing it squarely,
			// and above 0.9 within about 26 degrees.
			float facing = Vector3.Dot(this.SelfTransform.forward, (this.targetPosition - this.SelfTransform.position).normalized);
			if (distance <= this.AttackDistance)
			{
				if (!this.isWounded)
				{
					this.RotateTowards();
				}
				// Attacks need the target in range, roughly faced and the cooldown at zero.
				// Because goFindPlayer resets status to Following on the next frame, the enemy
				// then waits here until the counter expires.
				if (facing > 0.9f && this.idleAfterAttackTimeCounter <= 0f)
				{
					this.animator.SetBool("Block", false);
					this.animator.SetBool("Attack", true);
					this.status = TPSA_AI_ZombieBehaviour.Status.Idle;
					this.idleAfterAttackTimeCounter = this.idleTimeAfterAttack;
				}
				else if (this.SawOrHeardTarget)
				{
					// During the cooldown the agent is halted and CurrentSpeed decays instead of
					// dropping straight to zero.
					if (this.idleAfterAttackTimeCounter > 0f)
					{
						this.agent.updateRotation = false;
						this.agent.updatePosition = false;
						this.agent.speed = 0f;
						this.agent.Stop();
						this.SpeedDown();
					}
					else
					{
						this.agent.updateRotation = true;
						this.agent.updatePosition = true;
						this.agent.speed = this.WalkSpeed;
						if (!this.isWounded)
						{
							this.MoveToTarget();
						}
					}
				}
			}
			else if (this.idleAfterAttackTimeCounter <= 0f)
			{
				if (this.SawOrHeardTarget)
				{
					this.agent.updateRotation = true;
					this.agent.updatePosition = true;
					this.agent.speed = this.RunSpeed;
					if (!this.isWounded)
					{
						this.MoveToTarget();
					}
				}
			}
			else
			{
				this.agent.updateRotation = false;
				this.agent.updatePosition = false;
				this.agent.speed = 0f;
				this.agent.Stop();
				this.SpeedDown();
			}
		}
		// The enemy stands still while attacking or screaming, and while dying in Idle.
		if (this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.AttackHashTag || this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.ScreamHashTag || (this.currentStateInfoTag(0) == TPSA_AI_ZombieBehaviour.DieHashTag && this.status == TPSA_AI_ZombieBehaviour.Status.Idle))
		{
			this.agent.speed = 0f;
			this.CurrentSpeed = 0f;
		}
	}

	private void SpeedDown()
	{
		// Moves a small fraction of the way toward zero each frame: at 60 frames per second about
		// 0.8% per frame.
		this.CurrentSpeed = Mathf.Lerp(this.CurrentSpeed, 0f, Time.deltaTime * 0.5f);
	}

	/// <summary>
	/// Once goFindPlayer is set, this always reports true. Sight takes priority over hearing for
	/// the target position. Losing both while Following clears SawOrHeardTarget.
	/// </summary>
	private bool TargetIsInSight(int hitsInPerson)
	{
		if (this.goFindPlayer)
		{
			return true;
		}
		if (hitsInPerson <= 0 && !this.Ears.HearSteps)
		{
			if (this.status == TPSA_AI_ZombieBehaviour.Status.Following)
			{
				this.SawOrHeardTarget = false;
			}
			return false;
		}
		if (hitsInPerson > 0)
		{
			this.targetPosition = this.targetInSight.position;
		}
		else if (this.Ears.HearSteps)
		{
			this.targetPosition = this.Ears.SoundSourcePosition;
		}
		this.goFindPlayer = true;
		return true;
	}

	private void MoveToTarget()
	{
		// Paths to AttackTarget, not targetPosition; with no AttackTarget the agent does not move.
		if (this.AttackTarget != null)
		{
			this.agent.Resume();
			this.agent.SetDestination(this.AttackTarget.position);
		}
	}

	private void ApplyGravity()
	{
		if (this.IsDead)
		{
			return;
		}
		// Extra downward force is applied only while the enemy moves, once per physics step.
		if (this.CurrentSpeed > 0f)
		{
			Vector3 direction = new Vector3(0f, -1f, 0f);
			this.AIRigidBody.AddForce(direction * this.GravityForce);
		}
	}

	private void RotateTowards()
	{
		Quaternion rotation = Quaternion.LookRotation((this.targetPosition - this.SelfTransform.position).normalized);
		// Turns a fraction deltaTime × 2 of the remaining angle each frame, so turning slows as
		// the enemy lines up.
		this.SelfTransform.rotation = Quaternion.Slerp(this.SelfTransform.rotation, rotation, Time.deltaTime * 2f);
	}

	public void Attack(GameObject pl)
	{
		// Calls made before the swing reaches 1% of its clip deal nothing.
		if (!this.isAttacking)
		{
			return;
		}
		TPSA_PlayerController player = pl.GetComponent<TPSA_PlayerController>();
		if (player != null)
		{
			TPSA_Damage damage = new TPSA_Damage();
			damage.hit = default(RaycastHit);
			damage.collider = pl.GetComponent<Collider>();
			damage.ray = new Ray(this.SelfTransform.position, this.SelfTransform.forward);
			damage.Damage = this.Damage;
			damage.Power = 0f;
			// Delivered by message, so any ReceiveDamage(TPSA_Damage) on the player or its parents
			// handles it; Power is 0 and the hit is empty.
			player.SendMessageUpwards("ReceiveDamage", damage, SendMessageOptions.DontRequireReceiver);
			this.hitPlayer = true;
		}
	}

	public void ProtectHead()
	{
		// Blocks only when not already blocking, aware, alive and not wounded; a second call while
		// blocking lowers the guard early.
		if (!this.animator.GetBool("Block") && this.SawOrHeardTarget && !this.IsDead && !this.isWounded)
		{
			this.animator.SetBool("Block", true);
			base.StartCoroutine(this.WaitProtectHead());
		}
		else if (this.animator.GetBool("Block"))
		{
			this.animator.SetBool("Block", false);
		}
	}

	public void ReceiveDamage(TPSA_Damage dmg)
	{
		// A wounded enemy is immune until it recovers.
		if (this.IsDead || this.isWounded)
		{
			return;
		}
		if (this.Life > 0f)
		{
			this.howManyDamages++;
			if (dmg.collider != null)
			{
				// Metal-tagged colliders still count as a hit for reactions but take no Life.
				if (dmg.collider.tag != "Metal")
				{
					if (!this.isWounded)
					{
						this.Life -= dmg.Damage;
					}
				}
			}
			if (!this.wasWounded)
			{
				if (this.Life <= 100f)
				{
					this.animator.SetBool("Wounded", true);
					this.animator.SetBool("Recovered", false);
					this.wasWounded = true;
					this.isWounded = true;
					base.StartCoroutine(this.WaitRecoverTime());
				}
				else
				{
					this.ProtectHead();
				}
			}
			// The shot comes from the opposite of the ray direction and is turned into local
			// space, jittered, flattened and normalized. A shot from straight ahead gives local
			// (0,0,1), so Hit_x is about 1 and Hit_y about 0.
			Vector3 direction = -dmg.ray.direction;
			direction = this.SelfTransform.InverseTransformDirection(direction);
			direction += UnityEngine.Random.insideUnitSphere * 0.2f;
			direction.y = 0f;
			direction = direction.normalized;
			this.animator.SetFloat("Hit_y", direction.x);
			this.animator.SetFloat("Hit_x", direction.z);
			this.animator.SetBool("GetHit", true);
			if (this.howManyDamages == 1 && !this.SawOrHeardTarget)
			{
				this.activateScreamAndFollow = true;
			}
			if (this.Life <= 0f)
			{
				this.animator.SetBool("GetHit", false);
				this.Die();
			}
		}
		else
		{
			this.animator.SetBool("GetHit", false);
			this.Die();
		}
	}

	/// <summary>
	/// Recovered is set 15 seconds after the stagger; Update then clears isWounded while the
	/// Wounded state plays.
	/// </summary>
	private IEnumerator WaitRecoverTime()
	{
		yield return new WaitForSeconds(15f);
		this.animator.SetBool("Recovered", true);
	}

	private IEnumerator WaitProtectHead()
	{
		yield return new WaitForSeconds(10f);
		this.animator.SetBool("Block", false);
	}

	/// <summary>
	/// The IsDead guard makes the kill counter rise only once. Colliders are disabled so no further
	/// hits register, and the object is removed after 13 seconds.
	/// </summary>
	public void Die()
	{
		if (!this.IsDead)
		{
			GAMEStates.killedEnimies++;
			this.animator.SetBool("Block", false);
			this.animator.SetBool("Wounded", false);
			this.agent.Stop();
			this.IsDead = true;
			base.GetComponent<Rigidbody>().isKinematic = true;
			this.animator.SetBool("Die", true);
			if (this.Colliders.Length > 0)
			{
				foreach (Collider collider in this.Colliders)
				{
					collider.enabled = false;
				}
			}
			if (this.DieAudio != null)
			{
				this.Mounth.PlayOneShot(this.DieAudio, 1f);
			}
			UnityEngine.Object.Destroy(base.gameObject, 13f);
		}
	}
}
