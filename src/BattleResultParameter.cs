/*
 * Figures of a finished battle, read-only after construction. Background is handed over with them;
 * the result controller reparents it under its root and destroys it when it disappears.
 */
using UnityEngine;

public class BattleResultParameter
{
	public Stage Stage { get; private set; }
	public int Score { get; private set; }
	public int WaveCount { get; private set; }
	public int DropCount { get; private set; }
	public GameObject Background { get; private set; }
	public Vector3 CameraPosition { get; private set; }

	public BattleResultParameter(Stage stage, int score, int waveCount, int dropCount, GameObject background, Vector3 cameraPosition)
	{
		Stage = stage;
		Score = score;
		WaveCount = waveCount;
		DropCount = dropCount;
		Background = background;
		CameraPosition = cameraPosition;
	}
}
