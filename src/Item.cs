using UnityEngine;

public class Item : MonoBehaviour
{
	[SerializeField]
	private float fallSpeed = 2f;
	[HideInInspector]
	public string id;
	[HideInInspector]
	public ItemType type;

	private void Update()
	{
		if (transform.position.y > GameConsts.PlayerSpawnPosition.y) {
			transform.Translate(0f, -fallSpeed * Time.deltaTime, 0f);
		}
	}

	// This client's player takes it; a fever item starts the player's fever and judges a drop.
	private void OnTriggerEnter(Collider col)
	{
		Player player = col.GetComponent<Player>();
		if (player == null || player != Battle.Instance.Player) {
			return;
		}
		UnitManager.Instance.DestroyItem(id, true);
		if (type == ItemType.Fever) {
			player.FeverTime = GameConsts.FeverTime;
			Battle.Instance.JudgeDrop();
		}
	}
}
