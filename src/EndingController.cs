/// <summary>
/// Ending screen whose behavior is all in ResultController; BattleScene stores it as ending.
/// </summary>
public class EndingController : ResultController
{
}
