/*
 * Plays a bounce particle burst and a sound where a bullet hits a side wall. Calling activate
 * registers the handler with the shared physics contact registry for the wall's body, and
 * deactivate unregisters it.
 */
using UnityEngine;

public class SideWallBounceEffect : GamePhysicsContactHandler
{
	public SideWall entity { get; set; }

	public Rigidbody2D body { get; set; }

	public ParticleSystem particleSystem { get; set; }

	public void activate()
	{
		// Registers for contacts first, then stops and clears the particles so no leftover burst
		// shows once the wall is active.
		Physics.Instance.addContactHandlerForBody(this, this.body, this.entity);
		this.particleSystem.Stop();
		this.particleSystem.Clear();
	}

	public void deactivate()
	{
		Physics.Instance.removeContactHandlerForBody(this, this.body);
	}

	public void bodyBeginContact(Rigidbody2D bodyA, Rigidbody2D bodyB, Collision2D collision, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
		// Takes whichever body is not the wall's own. If bodyA is the wall, bodyB is the one used.
		Rigidbody2D rigidbody2D = (!(bodyA == this.body)) ? bodyA : bodyB;
		if (rigidbody2D.gameObject.layer == LayerMask.NameToLayer("Bullet"))
		{
			Vector3 position = rigidbody2D.transform.position;
			this.particleSystem.Clear();
			// Faces the effect by the bullet's horizontal velocity: positive x turns it 90°, while
			// zero or negative x turns it -90°.
			if (rigidbody2D.velocity.x > 0f)
			{
				this.particleSystem.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			}
			else
			{
				this.particleSystem.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			}
			this.particleSystem.transform.position = position;
			this.particleSystem.Play();
			SoundSystem.Instance.playSfx("wall_bounce");
		}
	}

	/// <summary>
	/// Trigger overlaps do nothing here; only solid contacts make the effect.
	/// </summary>
	public void triggerExit(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
	}

	public void triggerEnter(Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB)
	{
	}
}
