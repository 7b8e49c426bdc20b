using UnityEngine;

public class Enemy : MonoBehaviour
{
	[SerializeField]
	private int hp = 3;
	[SerializeField]
	private int score = 100;
	[SerializeField]
	private float speed = 1f;
	[HideInInspector]
	public string id;
	[HideInInspector]
	public int damageCount;
	[HideInInspector]
	public ItemType? item;

	public int HP {
		get { return (int)(hp * Battle.Instance.Stage.EnemyHPBoost); }
	}

	// Moves down; crossing the defense line costs it life and removes the enemy.
	private void Update()
	{
		transform.Translate(0f, -speed * Time.deltaTime, 0f);
		if (transform.position.y < GameConsts.DefenseLineY) {
			DefenseLine.IncreaseDamageCount(1);
			UnitManager.Instance.DestroyEnemy(id, false);
		}
	}

	// A shot of this client's adds its attack; at its hp the enemy drops its item and goes, and this client scores.
	private void OnTriggerEnter(Collider col)
	{
		Shot shot = col.GetComponent<Shot>();
		if (shot == null || !shot.isMine || damageCount >= HP) {
			return;
		}
		PhotonManager.Instance.serveRPC(SyncCommand.IncreaseEnemyDamageCount, id, shot.attack);
		UnitManager.Instance.IncreaseEnemyDamageCount(id, shot.attack);
		if (damageCount >= HP) {
			if (item != null) {
				string itemId = UnitManager.Instance.NewId();
				PhotonManager.Instance.serveRPC(SyncCommand.CreateItem, itemId, item.Value, transform.position);
				UnitManager.Instance.CreateItem(itemId, item.Value, transform.position);
			}
			UnitManager.Instance.DestroyEnemy(id, true);
			Battle.Instance.IncreaseScore(score);
		}
	}
}
