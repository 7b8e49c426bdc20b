/*
 * A beam shot that is parented to the firing player when that player is found and turned to the
 * given angle; each contact places a damage effect on the beam.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Laser : Shot {

    private void OnTriggerEnter(Collider col)
    {
        // The beam runs along local +X, so the effect goes at the point on that ray nearest the
        // hit collider's centre.
        Vector3 forward = transform.localToWorldMatrix.MultiplyVector(new Vector3(1.0f, 0.0f, 0.0f));
        Ray r = new Ray(transform.position, forward);
        Vector3 pos = QuailLib.Math.NearestPoint(r, col.transform.position);
        UnitManager.Instance.CreateEffect(EffectType.EnemyDamaged, pos, true);
    }

    public override void Initialize(Dictionary<string, object> args)
    {
		// 親の設定
        int playerID = Convert.ToInt32(args["playerID"]);
        GameObject player = UnitManager.Instance.FindPlayer(playerID);
        if (player != null)
        {
            transform.parent = player.transform;
        }

		// 角度による速度設定.
		float angle = Convert.ToSingle(args["angle"]);
        transform.rotation = Quaternion.Euler(0f, 0f, angle);
    }
}
