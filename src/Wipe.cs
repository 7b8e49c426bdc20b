/*
 * Keeps the first live Wipe as static Instance and plays its Animator's WipeOut state on request.
 */
using UnityEngine;

public class Wipe : MonoBehaviour
{
	public static Wipe Instance { get; private set; }

	private void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this) {
			Instance = null;
		}
	}

	public static void WipeOut()
	{
		Instance.GetComponent<Animator>().Play("WipeOut");
	}
}
