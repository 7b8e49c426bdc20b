using System.Collections.Generic;

// A Bomber's blast: it stays where it is made, until its animation or particles end.
public class Blast : Shot
{
	public override void Initialize(Dictionary<string, object> args)
	{
	}
}
