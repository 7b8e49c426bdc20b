using System.Collections.Generic;
using UnityEngine;

public enum PadKey { Left, Right }

public class Pad : MonoBehaviour
{
	[SerializeField]
	private ArrowButton left;
	[SerializeField]
	private ArrowButton right;
	private Dictionary<PadKey, int> mPressingFrames = new Dictionary<PadKey, int>() { { PadKey.Left, 0 }, { PadKey.Right, 0 } };

	private void Update()
	{
		mPressingFrames[PadKey.Left] = left.pressed ? mPressingFrames[PadKey.Left] + 1 : 0;
		mPressingFrames[PadKey.Right] = right.pressed ? mPressingFrames[PadKey.Right] + 1 : 0;
	}

	// For each key, the frames its button has been held; 0 while it is up.
	public Dictionary<PadKey, int> GetPressingFrames()
	{
		return mPressingFrames;
	}
}
