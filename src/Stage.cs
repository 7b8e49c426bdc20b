/*
 * Stage data is static. Three stages share the same waves and differ in target score, hp boost,
 * reward and final flag.
 */
using UnityEngine;

// A stage of the table below: its target score, its enemies' hp boost and the waves it sends.
public class Stage
{
	public class WaveEnemy
	{
		public EnemyType type;
		public float x;
		public ItemType? item;

		public WaveEnemy(EnemyType type, float x, ItemType? item = null)
		{
			this.type = type;
			this.x = x;
			this.item = item;
		}
	}

	public int Id { get; private set; }
	public int TargetScore { get; private set; }
	public bool IsFinalStage { get; private set; }
	public float EnemyHPBoost { get; private set; }
	public string completeReward;
	public WaveEnemy[][] waves;

	/// <summary>
	/// Loads Backgrounds/Stage plus the id, e.g. Backgrounds/Stage2; Resources.Load gives null when
	/// nothing is there.
	/// </summary>
	public GameObject BackgroundPrefab {
		get { return (GameObject)Resources.Load("Backgrounds/Stage" + Id); }
	}

	/// <summary>
	/// Three waves of three enemies, each with a type, the x it comes down at and an optional item.
	/// WaveManager picks them by next % 3, so wave 4 sends the second.
	/// </summary>
	private static WaveEnemy[][] sWaves = {
		new[] { new WaveEnemy(EnemyType.Small, -3f), new WaveEnemy(EnemyType.Small, 0f), new WaveEnemy(EnemyType.Small, 3f) },
		new[] { new WaveEnemy(EnemyType.Small, -6f), new WaveEnemy(EnemyType.Large, 0f, ItemType.Fever), new WaveEnemy(EnemyType.Small, 6f) },
		new[] { new WaveEnemy(EnemyType.Large, -14f), new WaveEnemy(EnemyType.Small, 1f), new WaveEnemy(EnemyType.Large, 14f) },
	};

	private static Stage[] sTable = {
		new Stage() { Id = 0, TargetScore = 1000, EnemyHPBoost = 1f, waves = sWaves },
		new Stage() { Id = 1, TargetScore = 2000, EnemyHPBoost = 1.5f, waves = sWaves, completeReward = "Laser" },
		new Stage() { Id = 2, TargetScore = 3000, EnemyHPBoost = 2f, waves = sWaves, IsFinalStage = true },
	};

	public static Stage Load(int id)
	{
		// Indexes the table directly, so only ids 0 to 2 are valid.
		return sTable[id];
	}
}
