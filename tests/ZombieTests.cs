using UnityEngine;
using Xunit;

/// <summary>
/// Checks zombie behaviour: idle walking and groans, the chase on sight or sound, attacks and
/// bites, and hits that wound, scream or raise a block. Recovery, death and the level's completion
/// once every enemy is down are covered too. Zombies are looked up by name, and Shot builds a hit
/// on a zombie's first collider, so damage lands without aiming.
/// </summary>
public class ZombieTests
{
	static TPSA_AI_ZombieBehaviour Zombie(string name = "zombie1") => Game.Get<TPSA_AI_ZombieBehaviour>(name);
	static TPSA_Damage Shot(TPSA_AI_ZombieBehaviour zombie, float damage) => new TPSA_Damage { collider = zombie.Colliders[0], Damage = damage, ray = new Ray(Vector3.zero, Vector3.forward) };

	[Fact]
	public void AnIdleZombieWalksAndGroansEveryTwoAndAHalfSeconds()
	{
		Game.Start(1);
		// Over 280 frames zombie1 stays idle at walking speed 1 and groans twice, the second time
		// with an idle sound.
		Game.Frames(280);
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Idle, Zombie().status);
		Assert.Equal(1f, Game.Get<NavMeshAgent>("zombie1").speed);
		Assert.Equal(2, Game.Get<AudioSource>("zombie1").played.Count);
		Assert.StartsWith("idle", Game.Get<AudioSource>("zombie1").played[1].name);
	}

	[Fact]
	public void SeeingOrHearingThePlayerStartsTheChaseForGood()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Zombie();
		// From (0, 5) the player is seen within three frames: the zombie runs toward the player
		// and its eyes switch off.
		Game.Place(0, 5, 0);
		Game.Frames(3);
		NavMeshAgent agent = zombie.GetComponent<NavMeshAgent>();
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Following, zombie.status);
		Assert.Equal(zombie.RunSpeed, agent.speed);
		Assert.Equal(Game.Player.transform.position, agent.destination);
		Assert.False(zombie.GetComponentInChildren<TPSA_AI_Eyes>().Active);
		// Going 30 units back does not end the chase; the destination follows the player and the
		// zombie has moved below z 13.
		Game.Place(0, -30, 0);
		Game.Frames(30);
		Assert.Equal(Game.Player.transform.position, agent.destination);
		Assert.True(zombie.transform.position.z < 13f);

		TPSA_AI_ZombieBehaviour behind = Zombie("zombie2");
		// At (12, 28) with yaw 0, zombie2 does not react in ten frames, but walking makes it
		// follow within three.
		Game.Place(12, 28, 0);
		Game.Frames(10);
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Idle, behind.status);
		Game.Run("axis Vertical 1", "frames 3");
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Following, behind.status);
	}

	[Fact]
	public void AZombieInReachAttacksThenBitesOnceASwing()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Zombie();
		Animator animator = zombie.GetComponent<Animator>();
		zombie.transform.position = new Vector3(0, 0, 2);
		// Two units away, zombie1 starts Attack within three frames; at 0.5 of the Attack state
		// its bite takes 20 health and clears the flag.
		Game.Frames(3);
		Assert.True(animator.GetBool("Attack"));
		Game.Run("anim zombie1 Attack 0 0.5", "frames 10");
		Assert.Equal(80f, Game.Player.Health);
		Assert.False(animator.GetBool("Attack"));
		// No new attack comes within 540 frames; one comes by 600, and its bite takes another 20.
		Game.Run("anim zombie1 Idle 0 0", "frames 540");
		Assert.False(animator.GetBool("Attack"));
		Game.Frames(60);
		Assert.True(animator.GetBool("Attack"));
		Game.Run("anim zombie1 Attack 0 0.5", "frames 1");
		Assert.Equal(60f, Game.Player.Health);
		Game.Run("anim zombie1 Idle 0 0");
		// With the player at z -10, the zombie keeps chasing and passes z 0 within 660 frames.
		Game.Place(0, -10, 0);
		Game.Frames(660);
		Assert.True(zombie.transform.position.z < 0f);
	}

	[Fact]
	public void HitsTakeLifeScreamWoundOrRaiseTheBlock()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour zombie = Zombie();
		Animator animator = zombie.GetComponent<Animator>();
		// 50 damage takes zombie1 from 60 to 10, sets GetHit with Hit_x above 0.8 and marks it
		// wounded. After the Hit state plays, it screams and follows.
		zombie.ReceiveDamage(Shot(zombie, 50));
		Assert.Equal(10f, zombie.Life);
		Assert.True(animator.GetBool("GetHit"));
		Assert.True(animator.GetFloat("Hit_x") > 0.8f);
		Assert.True(animator.GetBool("Wounded"));
		Game.Run("anim zombie1 Hit 2 0.1", "frames 1", "anim zombie1 Idle 2 0");
		Assert.True(animator.GetBool("Scream"));
		Assert.Equal(TPSA_AI_ZombieBehaviour.Status.Following, zombie.status);

		zombie = Zombie("zombie2");
		animator = zombie.GetComponent<Animator>();
		Game.Place(12, 21, 0);
		// One aimed shot brings zombie2 to 125 and raises Block, which drops again by 601 frames.
		Game.Run("frames 3", "hold Fire2", "frames 1", "hold Fire1", "frames 1", "free Fire1");
		Assert.Equal(125f, zombie.Life);
		Assert.True(animator.GetBool("Block"));
		Game.Frames(601);
		Assert.False(animator.GetBool("Block"));
		// With the aim raised, the next shot misses. Lowered, it takes Life to 100 and wounds the
		// zombie, which has recovered 901 frames later.
		Game.Run("axis Mouse Y 1.4", "frames 1", "axis Mouse Y 0", "hold Fire1", "frames 1", "free Fire1");
		Assert.Equal(125f, zombie.Life);
		Game.Run("axis Mouse Y -1.4", "frames 1", "axis Mouse Y 0", "frames 5", "hold Fire1", "frames 1", "free Fire1");
		Assert.Equal(100f, zombie.Life);
		Assert.True(animator.GetBool("Wounded"));
		Game.Frames(15 * 60 + 1);
		Assert.True(animator.GetBool("Recovered"));
	}

	[Fact]
	public void AtZeroLifeAZombieDiesOnceAndTheLevelCompletesWhenAllAreDown()
	{
		Game.Start(1);
		Game.Frames(1);
		TPSA_AI_ZombieBehaviour armoured = Zombie("zombie2");
		// Zombie2 is first wounded and let recover, as in the block case, before both are killed.
		armoured.ReceiveDamage(Shot(armoured, 100));
		Game.Frames(15 * 60 + 1);
		Game.Run("anim zombie2 Wounded 0 0", "frames 1");
		foreach (string name in new[] { "zombie2", "zombie1" })
		{
			TPSA_AI_ZombieBehaviour zombie = Zombie(name);
			// A second lethal hit counts no second kill, so two zombies give 2. Each dead zombie
			// sets Die, disables its first collider and stops its agent.
			zombie.ReceiveDamage(Shot(zombie, 100));
			zombie.ReceiveDamage(Shot(zombie, 100));
			Assert.True(zombie.GetComponent<Animator>().GetBool("Die"));
			Assert.False(zombie.Colliders[0].enabled);
			Assert.Equal(Vector3.zero, zombie.GetComponent<NavMeshAgent>().desiredVelocity);
		}
		Assert.Equal(2, GAMEStates.killedEnimies);
		// A dead zombie is removed between 13*60-5 and 13*60+5 frames after death. The buttons
		// stay while the soldier lives; after its death the complete panel shows within 31 frames.
		Game.Frames(13 * 60 - 5);
		Assert.True(Game.Find("zombie1") != null);
		Game.Frames(10);
		Assert.Null(Game.Find("zombie1"));
		Assert.True(Game.Find("buttons") != null);
		Game.Get<soldier>("soldier").Die();
		Game.Frames(31);
		Assert.True(Game.Find("complete") != null);
	}
}
