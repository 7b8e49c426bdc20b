// What the session keeps across battles.
public class GameData
{
	public static readonly GameData Instance = new GameData();

	public int battleCount;
	public int remainJudgeCountForDrop = UnityEngine.Random.Range(0, 50);
}
