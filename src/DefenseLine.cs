/*
 * Static count of hits on the defense line, with 9 starting life. Each hit adds damage, sends a
 * vibrate RPC to the room and shakes the local camera. Battle calls Init at battle start.
 */
using UnityEngine;

public class DefenseLine
{
	const string propertyKey = "defenseLineDamageCount";
	public static int DamageCount { get; private set; }
	public static int Life {
		get {
			// This can go negative: 10 damage gives -1. Battle quits at 0 or less.
			return 9 - DamageCount;
		}
	}

	public static void IncreaseDamageCount(int value) {
		DamageCount += value;

		PhotonManager.Instance.serveRPC(
			SyncCommand.VibrateScreen
			);

		Battle.Instance.battleCamera.Vibrate();

	}

	public static void Init() {
		DamageCount = 0;
	}
}
