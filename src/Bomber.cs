/*
 * A shot that moves at a given angle and speed and, on trigger contact, spawns a blast shot at its
 * own position, then is removed unless Pierce is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bomber : Shot
{
	[SerializeField]
	ShotType blast;

	[SerializeField]
	bool Pierce;

	float blastedAt;
	const float blastInterval = 0.1f;

    private void OnTriggerEnter(Collider col)
    {
		// ブラスト
		if (Time.fixedTime - blastedAt > blastInterval) {
			UnitManager.Instance.CreateShot (null, blast, transform.position, attack, null, true);
			blastedAt = Time.fixedTime;
		}
		// 消えるかどうか
		if(!Pierce)
			UnitManager.Instance.DestroyShot (id, true);
    }

	public override void Initialize (Dictionary<string, object> args)
	{
		// 角度による速度設定.
		float angle = Convert.ToSingle(args ["angle"]);
		float velocity =Convert.ToSingle(args ["velocity"]);
		float rad = angle * Mathf.Deg2Rad;
		rigidbody.velocity = new Vector3(Mathf.Cos(rad) * velocity, Mathf.Sin(rad) * velocity, 0f);

		transform.rotation = Quaternion.Euler(0f, 0f, angle);
		
		blastedAt = 0.0f;
	}
}
