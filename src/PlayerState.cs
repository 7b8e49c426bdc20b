/*
 * Holds a snapshot of a player's rigidbody velocity so two snapshots can be compared; a null
 * snapshot compares unequal.
 */
using System;
using UnityEngine;

// プレイヤーの見た目的な状態同期
public class PlayerState : System.Object
{
	private Vector3 velocity;

	public PlayerState()
	{
	}

	// Public Methods
	public void Refresh(Player player)
	{
		velocity = player.rigidbody.velocity;
	}

    public bool Equals(PlayerState o)
    {
        if (o == null)
        {
            return false;
        }
        return velocity.Equals(o.velocity);
    }
}
