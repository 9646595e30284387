/*
 * Receives 2D physics events for pairs of bodies. The start of a collision passes the Collision2D,
 * and trigger enter and exit pass the Collider2D. Each call also carries a PhysicsContactHelper
 * for both bodies.
 */
using UnityEngine;

using SP = GameDefs;


public interface GamePhysicsContactHandler
{
    void bodyBeginContact( Rigidbody2D bodyA, Rigidbody2D bodyB, Collision2D collision, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB );
    void triggerExit( Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB );
    void triggerEnter( Rigidbody2D bodyA, Rigidbody2D bodyB, Collider2D collider, PhysicsContactHelper contactHelperA, PhysicsContactHelper contactHelperB );
}
