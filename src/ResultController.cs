using System;
using System.Collections;
using GameKit;
using UnityEngine;

// Shows a BattleResultParameter's figures, and owns the background handed over with it.
public abstract class ResultController : SceneController
{
	[SerializeField]
	private GameObject rootObject;
	[SerializeField]
	private UI2DSpriteNumber score;
	[SerializeField]
	private UI2DSpriteNumber waveCount;
	[SerializeField]
	private UI2DSpriteNumber dropCount;

	public BattleResultParameter Parameter { get; private set; }

	public override void OnWillAppear(object parameterObject, Action<bool> completion)
	{
		Parameter = (BattleResultParameter)parameterObject;
		StartCoroutine(appearNextFrame(completion));
	}

	// Waits a frame, so the battle has handed the background over before it disappears.
	private IEnumerator appearNextFrame(Action<bool> completion)
	{
		yield return null;
		completion(true);
	}

	public override void OnAppear()
	{
		rootObject.SetActive(true);
		Parameter.Background.transform.parent = rootObject.transform;
		score.SetNumber(Parameter.Score);
		waveCount.SetNumber(Parameter.WaveCount);
		dropCount.SetNumber(Parameter.DropCount);
	}

	public override void OnDisappear()
	{
		rootObject.SetActive(false);
		Destroy(Parameter.Background);
	}
}
