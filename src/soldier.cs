/*
 * Runs a stationary shooter enemy. Damage or solderActive activates it, and while Life stays above
 * 100 it faces the player, plays its fire clip and drains the player's Health. ReceiveDamage
 * lowers Life and calls Die once Life reaches 100 or below.
 */
using UnityEngine;

public class soldier : MonoBehaviour
{
	public TPSA_PlayerController PController;

	private Transform player;

	public bool IsDead;

	public float Life = 60f;

	public Transform SelfTransform;

	public bool SawOrHeardTarget;

	public bool isact;

	private int howManyDamages;

	private bool activateScreamAndFollow;

	private bool isWounded;

	private bool wasWounded;

	public AnimationClip fire;

	public int i;

	private void Start()
	{
		this.SelfTransform = base.transform;
		this.player = this.PController.transform;
	}

	private void Update()
	{
		if (!GAMEStates.ispauseActive && this.Life > 100f && this.isact)
		{
			this.i++;
			// Counts frames, not seconds: at 60 frames per second this takes 6 Health per second.
			if (this.i == 20)
			{
				this.i = 0;
				PController.Health-=2;
			}
			base.transform.LookAt(this.player);
			base.gameObject.GetComponent<Animation>().Play(this.fire.name);
		}
	}

	public void ReceiveDamage(TPSA_Damage dmg)
	{
		if (this.IsDead)
		{
			return;
		}
		if (this.Life > 0f)
		{
			this.isact = true;
			this.howManyDamages++;
			if (dmg.collider != null)
			{
				if (dmg.collider.tag != "Metal")
				{
					if (!this.isWounded)
					{
						this.Life -= dmg.Damage;
					}
				}
			}
			if (!this.wasWounded && this.Life <= 100f)
			{
				this.isWounded = true;
			}
			if (this.howManyDamages == 1 && !this.SawOrHeardTarget)
			{
				this.activateScreamAndFollow = true;
			}
			if (this.Life <= 100f)
			{
				this.Die();
			}
		}
		else
		{
			this.Die();
		}
	}

	public void Die()
	{
		if (!this.IsDead)
		{
			this.IsDead = true;
			GAMEStates.killedEnimies++;
			// Hides children 0, 1 and 3 and shows child 2, so the object needs at least four
			// children. It is destroyed 5 seconds later.
			base.transform.GetChild(0).gameObject.SetActive(false);
			base.transform.GetChild(1).gameObject.SetActive(false);
			base.transform.GetChild(2).gameObject.SetActive(true);
			base.transform.GetChild(3).gameObject.SetActive(false);
			UnityEngine.Object.Destroy(base.gameObject, 5f);
		}
	}

	public void solderActive()
	{
		this.isact = true;
	}
}
