/*
 * Spawns units from the scene's prefabs and keeps them: players by their int network id, shots,
 * enemies, enemy shots and items by string id. Each create instantiates under a root and registers
 * the unit. Each destroy unregisters it and, when sync is true, sends the matching SyncCommand
 * through PhotonManager. Calls received from others pass sync false or an existing id, so they are
 * not sent back. Instance is the first manager to wake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Keeps the units by id and creates them from the prefabs the scene gives it.
public class UnitManager : MonoBehaviour
{
	[SerializeField]
	private GameObject unitRoot;
	[SerializeField]
	private GameObject enemyRoot;
	[SerializeField]
	private GameObject playerPrefab;
	// Each list is indexed by the kind's enum.
	[SerializeField]
	private GameObject[] shotPrefabs;
	[SerializeField]
	private GameObject[] enemyPrefabs;
	[SerializeField]
	private GameObject[] enemyShotPrefabs;
	[SerializeField]
	private GameObject[] itemPrefabs;
	[SerializeField]
	private GameObject[] effectPrefabs;
	private Dictionary<int, Player> mPlayers = new Dictionary<int, Player>();
	// Shots, enemies, enemy shots and items, by id.
	private Dictionary<string, MonoBehaviour> mUnits = new Dictionary<string, MonoBehaviour>();
	/// <summary>
	/// Counts the ids this client has made; it is never reset, not even by DestroyAll.
	/// </summary>
	private int mIdCount;

	public static UnitManager Instance { get; private set; }

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this) {
			Instance = null;
		}
	}

	/// <summary>
	/// The parent is set before position, so position is taken as a world position.
	/// </summary>
	private GameObject Spawn(GameObject prefab, Vector3 position, GameObject root)
	{
		GameObject unit = (GameObject)Instantiate(prefab);
		unit.transform.parent = root.transform;
		unit.transform.position = position;
		return unit;
	}

	// A new unit id, unique among the clients: this player's id and a count.
	public string NewId()
	{
		// Prefix increment makes the first id 1, so player 3's fifth unit gets "3-5".
		return PhotonNetwork.player.ID + "-" + (++mIdCount);
	}

	private T Find<T>(string id) where T : MonoBehaviour
	{
		MonoBehaviour unit;
		mUnits.TryGetValue(id, out unit);
		// A missing id, or a unit of another type, gives null; Find<Enemy> on a shot's id is null.
		return unit as T;
	}

	private void DestroyUnit<T>(string id, bool sync, SyncCommand command) where T : MonoBehaviour
	{
		T unit = Find<T>(id);
		// An id already destroyed, locally or by a received command, finds nothing and sends
		// nothing.
		if (unit == null) {
			return;
		}
		mUnits.Remove(id);
		Destroy(unit.gameObject);
		if (sync) {
			PhotonManager.Instance.serveRPC(command, id);
		}
	}

	/// <summary>
	/// This client's own player: it takes the network id and isMine, and replaces any entry under
	/// that id.
	/// </summary>
	public Player CreatePlayer(Vector3 position)
	{
		Player player = Spawn(playerPrefab, position, unitRoot).GetComponent<Player>();
		player.id = PhotonNetwork.player.ID;
		player.isMine = true;
		mPlayers[player.id] = player;
		return player;
	}

	public GameObject FindPlayer(int id)
	{
		Player player;
		// The null check also catches a player whose object Unity has destroyed.
		return mPlayers.TryGetValue(id, out player) && player != null ? player.gameObject : null;
	}

	public void ModifyPlayerState(int id, Vector3 position, Vector3 velocity)
	{
		if (FindPlayer(id) == null) {
			// A remote player is spawned on its first state update; isMine stays false, so its
			// Update only counts fever down.
			mPlayers[id] = Spawn(playerPrefab, position, unitRoot).GetComponent<Player>();
			mPlayers[id].id = id;
		}
		mPlayers[id].transform.position = position;
		mPlayers[id].rigidbody.velocity = velocity;
	}

	// A null id makes this client's shot: it gets a new id and is sent to the others.
	public void CreateShot(string id, ShotType type, Vector3 position, int attack, Dictionary<string, object> args, bool playSound)
	{
		// A shot made here is sent before it is spawned, with the id just made; a received shot
		// keeps its sender's id and is not resent.
		bool isMine = id == null;
		if (isMine) {
			id = NewId();
			PhotonManager.Instance.serveRPC(SyncCommand.CreateShot, id, type, position, attack, args);
		}
		Shot shot = Spawn(shotPrefabs[(int)type], position, unitRoot).GetComponent<Shot>();
		shot.id = id;
		shot.isMine = isMine;
		shot.attack = attack;
		// An existing entry under the same id is overwritten.
		mUnits[id] = shot;
		shot.Initialize(args);
		AudioSource sound = shot.GetComponent<AudioSource>();
		if (playSound && sound != null) {
			sound.Play();
		}
	}

	public void DestroyShot(string id, bool sync)
	{
		DestroyUnit<Shot>(id, sync, SyncCommand.DestroyShot);
	}

	// args: "x" where it comes down, and "item" that it drops, if any.
	public void CreateEnemy(string id, EnemyType type, Dictionary<string, object> args)
	{
		// Convert accepts whichever numeric type the arguments arrived as; WaveManager sends x as
		// a float and item as an int, turned back into ItemType here. A missing "x" throws.
		Vector3 position = new Vector3(Convert.ToSingle(args["x"]), GameConsts.EnemySpawnY, 0f);
		Enemy enemy = Spawn(enemyPrefabs[(int)type], position, enemyRoot).GetComponent<Enemy>();
		enemy.id = id;
		if (args.ContainsKey("item")) {
			enemy.item = (ItemType)Convert.ToInt32(args["item"]);
		}
		mUnits[id] = enemy;
	}

	public void DestroyEnemy(string id, bool sync)
	{
		DestroyUnit<Enemy>(id, sync, SyncCommand.DestroyEnemy);
	}

	public int EnemyCount {
		// Counts over all units on each call.
		get { return mUnits.Values.OfType<Enemy>().Count(); }
	}

	public void IncreaseEnemyDamageCount(string id, int num)
	{
		Enemy enemy = Find<Enemy>(id);
		if (enemy != null) {
			// Damage for an unknown id is dropped.
			enemy.damageCount += num;
		}
	}

	// state: the enemy's position.
	public void ModifyEnemyState(string id, bool sync, object[] state)
	{
		Enemy enemy = Find<Enemy>(id);
		if (enemy != null) {
			// state[0] must be a Vector3. The state is sent even when this client has no such
			// enemy.
			enemy.transform.position = (Vector3)state[0];
		}
		if (sync) {
			PhotonManager.Instance.serveRPC(SyncCommand.ModifyEnemyState, id, state);
		}
	}

	/// <summary>
	/// The caller supplies the id; isMine only decides whether the creation is sent.
	/// </summary>
	public void CreateEnemyShot(bool isMine, string id, EnemyShotType type, Vector3 position, Vector3 direction, Vector3 angularVelocity, int attack)
	{
		if (isMine) {
			PhotonManager.Instance.serveRPC(SyncCommand.CreateEnemyShot, id, type, position, direction, angularVelocity, attack);
		}
		EnemyShot shot = Spawn(enemyShotPrefabs[(int)type], position, unitRoot).GetComponent<EnemyShot>();
		shot.id = id;
		shot.direction = direction;
		shot.angularVelocity = angularVelocity;
		shot.attack = attack;
		mUnits[id] = shot;
	}

	public void DestroyEnemyShot(string id, bool sync)
	{
		DestroyUnit<EnemyShot>(id, sync, SyncCommand.DestroyEnemyShot);
	}

	public void CreateItem(string id, ItemType type, Vector3 position)
	{
		Item item = Spawn(itemPrefabs[(int)type], position, unitRoot).GetComponent<Item>();
		item.id = id;
		item.type = type;
		mUnits[id] = item;
	}

	public void DestroyItem(string id, bool sync)
	{
		DestroyUnit<Item>(id, sync, SyncCommand.DestroyItem);
	}

	public void CreateEffect(EffectType type, Vector3 position, bool sync)
	{
		// Effects are not registered and go away after 1 s.
		Destroy(Spawn(effectPrefabs[(int)type], position, unitRoot), 1f);
		if (sync) {
			PhotonManager.Instance.serveRPC(SyncCommand.CreateEffect, type, position);
		}
	}

	public void EnableEnemyRoot(bool enable, bool sync)
	{
		enemyRoot.SetActive(enable);
		if (sync) {
			PhotonManager.Instance.serveRPC(SyncCommand.EnableEnemyRoot, enable);
		}
	}

	/// <summary>
	/// Measures each enemy's distance to the ray, not along it. Points behind the origin are
	/// measured to the origin. The limit shrinks to the best distance so far, and with &lt;= a
	/// later tie wins. With limit 3 and enemies 2 and 1 off the ray, the one at 1 is returned; with
	/// none within 3, null.
	/// </summary>
	public Enemy FindNearestEnemy(Ray ray, float distance)
	{
		Enemy nearest = null;
		foreach (var unit in mUnits.Values) {
			Enemy enemy = unit as Enemy;
			if (enemy == null) {
				continue;
			}
			float d = (QuailLib.Math.NearestPoint(ray, enemy.transform.position) - enemy.transform.position).magnitude;
			if (d <= distance) {
				distance = d;
				nearest = enemy;
			}
		}
		return nearest;
	}

	// The enemies' least and greatest x; with no enemies, +infinity and -infinity.
	public void ComputeEnemyHorizontalBound(out float left, out float right)
	{
		left = float.PositiveInfinity;
		right = float.NegativeInfinity;
		foreach (var unit in mUnits.Values) {
			if (unit is Enemy) {
				left = Mathf.Min(left, unit.transform.position.x);
				right = Mathf.Max(right, unit.transform.position.x);
			}
		}
	}

	/// <summary>
	/// Clears both maps after destroying their objects; the id count keeps running.
	/// </summary>
	public void DestroyAll()
	{
		foreach (var player in mPlayers.Values) {
			Destroy(player.gameObject);
		}
		foreach (var unit in mUnits.Values) {
			Destroy(unit.gameObject);
		}
		mPlayers.Clear();
		mUnits.Clear();
	}
}
