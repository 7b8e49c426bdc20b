/*
 * Removes the attached shot through UnitManager on any frame its position lies outside
 * GameConsts.ShotField.
 */
using UnityEngine;

[RequireComponent(typeof(Shot))]
public class DestroyOnOutOfField : MonoBehaviour {
	// Fields
	Shot mShot;

	void Awake()
	{
		mShot = GetComponent<Shot>();
	}

	void Update ()
	{
		// フィールド外にでたらshotの削除
		if (!GameConsts.ShotField.Contains (transform.position)) {
			UnitManager.Instance.DestroyShot (mShot.id, false);
		}
	}
}
