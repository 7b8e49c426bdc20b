/*
 * Removes the attached shot through UnitManager once its particle system reports no live
 * particles, checked every frame in Update.
 */
using UnityEngine;

[RequireComponent(typeof(Shot))][RequireComponent(typeof(ParticleSystem))]
public class DestroyOnParticleSystemFinished : MonoBehaviour {
	// Fields
	Shot mShot;
	ParticleSystem mParticleSystem;

	void Awake()
	{
		mShot = GetComponent<Shot>();
		mParticleSystem = GetComponent<ParticleSystem>();
	}

	void Update ()
	{
		// パーティクル終了でshotの削除
		if (!mParticleSystem.IsAlive()) {
			UnitManager.Instance.DestroyShot (mShot.id, false);
		}
	}
}
