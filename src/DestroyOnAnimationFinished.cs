/*
 * Removes the attached shot through UnitManager once the current state on animator layer 0 reaches
 * normalized time 1, the end of its first play.
 */
using UnityEngine;

[RequireComponent(typeof(Shot), typeof(Animator))]
public class DestroyOnAnimationFinished : MonoBehaviour {
	// Fields
	Animator mAnimator;
	Shot mShot;

	void Awake()
	{
		mShot = GetComponent<Shot>();
		mAnimator = GetComponent<Animator>();
	}

	void Update ()
	{
		// 再生終了でshotの削除
		if (mAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1.0f) {
			UnitManager.Instance.DestroyShot (mShot.id, false);
		}
	}
}
