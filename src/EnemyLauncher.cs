/*
 * Queues enemies and creates every queued one in its next Update, so an enemy pushed by
 * WaveManager counts as waiting until UnitManager holds it. Instance is the first launcher to
 * wake.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyLauncher : MonoBehaviour
{
	private Queue<object[]> mQueue = new Queue<object[]>();

	public static EnemyLauncher Instance { get; private set; }

	public int WaitingCount {
		get { return mQueue.Count; }
	}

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

	public void Push(string id, EnemyType type, Dictionary<string, object> args)
	{
		mQueue.Enqueue(new object[] { id, type, args });
	}

	private void Update()
	{
		while (mQueue.Count > 0) {
			object[] entry = mQueue.Dequeue();
			UnitManager.Instance.CreateEnemy((string)entry[0], (EnemyType)entry[1], (Dictionary<string, object>)entry[2]);
		}
	}
}
