using UnityEngine;

public class EnemyShot : MonoBehaviour
{
	[HideInInspector]
	public string id;
	[HideInInspector]
	public Vector3 direction;
	[HideInInspector]
	public Vector3 angularVelocity;
	[HideInInspector]
	public int attack;

	// Moves along its direction, which turns by the angular velocity about z.
	private void Update()
	{
		transform.position += direction * Time.deltaTime;
		direction = Quaternion.Euler(0f, 0f, angularVelocity.z * Time.deltaTime) * direction;
		if (!GameConsts.ShotField.Contains(transform.position)) {
			UnitManager.Instance.DestroyEnemyShot(id, false);
		}
	}
}
