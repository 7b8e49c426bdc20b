using UnityEngine;

public static class GameConsts
{
	public static readonly Vector3 PlayerSpawnPosition = new Vector3(0f, -3f, 0f);
	// The camera's aim stays inside this area.
	public static readonly Rect BattleCameraArea = new Rect(-10f, -5f, 20f, 10f);
	// A shot that leaves this area is removed.
	public static readonly Rect ShotField = new Rect(-20f, -6f, 40f, 16f);
	public const float EnemySpawnY = 6f;
	public const float DefenseLineY = -4f;
	public const float FeverTime = 10f;
}
