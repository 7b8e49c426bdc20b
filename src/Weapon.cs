using System;
using UnityEngine;

// A weapon on the player's prefab: how often it fires, and the bullets of each attack.
public class Weapon : MonoBehaviour
{
	public int attackCount = 1;
	public float attackInterval = 0.2f;
	public float reloadInterval = 1f;
	public float AttackAbility = 1f;
	public Bullet[] bullets = new Bullet[0];

	[Serializable]
	public class Bullet
	{
		public ShotType type;
		public int burst = 1;
		// Aims at the nearest enemy within this distance of the line straight up; 0 is off.
		public float autoAim;
		public float angleByAttakerMove;
		public bool followAttacker;
		public bool requireDistanceToTarget;
		// From the attacker, for the right hand; the left hand mirrors it.
		public Vector3 position;
		public float angle = 90f;
		public float spread;
		public float velocity = 10f;
		public float attack = 1f;

		public Vector3 GeneratePosition(bool isRightHand, float timeCount)
		{
			return new Vector3(isRightHand ? position.x : -position.x, position.y, position.z);
		}

		public float GenerateAngle(bool isRightHand, float timeCount)
		{
			return (isRightHand ? angle : 180f - angle) + UnityEngine.Random.Range(-spread, spread);
		}

		public float GenerateVelocity()
		{
			return velocity;
		}

		public float Attack(float ability)
		{
			return attack * ability;
		}
	}
}
