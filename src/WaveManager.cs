using System;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
	private int mBeginWave;

	// The room's current wave, kept in the room property "wave"; -1 before the first.
	public int wave {
		get {
			object value = PhotonManager.Instance.RoomCustomProperties()["wave"];
			return value == null ? -1 : Convert.ToInt32(value);
		}
	}

	// The waves advanced since SetBeginWave.
	public int IncreasedWaveCount {
		get { return wave - mBeginWave; }
	}

	public void SetBeginWave()
	{
		mBeginWave = wave;
	}

	// On the master: when no enemy is left or waiting, the next wave's are pushed and sent to the others.
	private void Update()
	{
		if (!PhotonNetwork.isMasterClient || !Battle.Instance.doneStart) {
			return;
		}
		int count = UnitManager.Instance.EnemyCount + EnemyLauncher.Instance.WaitingCount;
		if (count == 0) {
			int next = wave + 1;
			PhotonManager.Instance.ModifyRoomCustomProperty("wave", next);
			Stage stage = Battle.Instance.Stage;
			foreach (Stage.WaveEnemy entry in stage.waves[next % stage.waves.Length]) {
				string id = UnitManager.Instance.NewId();
				var args = new Dictionary<string, object>() { { "x", entry.x } };
				if (entry.item != null) {
					args["item"] = (int)entry.item.Value;
				}
				EnemyLauncher.Instance.Push(id, entry.type, args);
				PhotonManager.Instance.serveRPC(SyncCommand.CreateEnemy, id, entry.type, args);
				count++;
			}
		}
		if (!count.Equals(PhotonManager.Instance.RoomCustomProperties()["enemyCount"])) {
			PhotonManager.Instance.ModifyRoomCustomProperty("enemyCount", count);
		}
	}
}
