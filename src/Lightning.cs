/*
 * A moving beam shot whose length is set per shot. It moves and turns like other angled shots,
 * stretches its X scale and texture tiling to the requested length, and places a damage effect on
 * the beam nearest each contact.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Lightning : Shot {
    [SerializeField]
    Renderer Renderer;

    float mBaseLength;

    void Awake()
    {
        // The collider's X size is taken as the unscaled length that Initialize scales against.
        mBaseLength = GetComponent<BoxCollider>().size.x;
    }

    void OnTriggerEnter(Collider col)
    {
        Vector3 forward = transform.localToWorldMatrix.MultiplyVector(new Vector3(1.0f, 0.0f, 0.0f));
        Ray r = new Ray(transform.position, forward);
        Vector3 pos = QuailLib.Math.NearestPoint(r, col.transform.position);
        UnitManager.Instance.CreateEffect(EffectType.EnemyDamaged, pos, true);
    }

    public override void Initialize(Dictionary<string, object> args)
    {
		// 角度による速度設定.
		float angle = Convert.ToSingle(args["angle"]);
		float velocity = Convert.ToSingle(args["velocity"]);
		float rad = angle * Mathf.Deg2Rad;
		rigidbody.velocity = new Vector3(Mathf.Cos(rad) * velocity, Mathf.Sin(rad) * velocity, 0f);
		
		transform.rotation = Quaternion.Euler(0f, 0f, angle);

        // サイズの調整
        float length = mBaseLength;
        if (args.ContainsKey("length"))
            length = Convert.ToSingle(args["length"]);

        // Example: base length 2 and requested length 5 give an X scale and tiling of 2.5; with no
        // length argument both become 1.
        transform.localScale = new Vector3(length / mBaseLength, transform.localScale.y, transform.localScale.z);
        Renderer.material.mainTextureScale = new Vector2(length / mBaseLength, Renderer.material.mainTextureScale.y);
    }
}
