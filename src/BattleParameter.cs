/// <summary>
/// Carries the stage a battle is to play; Program passes one when it activates BattleController.
/// </summary>
public class BattleParameter
{
	public Stage Stage { get; private set; }

	public BattleParameter(Stage stage)
	{
		Stage = stage;
	}
}
