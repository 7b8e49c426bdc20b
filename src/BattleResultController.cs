/// <summary>
/// Result screen whose behavior is all in ResultController; BattleScene stores it as result.
/// </summary>
public class BattleResultController : ResultController
{
}
