/*
 * Runs a player's weapon cycle: a cooldown between shots, a count of attacks per load, and a
 * reload once that count is spent. Update counts both timers down and refills the attacks when
 * reload ends; TryAttack fires every bullet pattern of the Weapon, aiming and sizing each shot
 * before asking UnitManager to create it. Weapon must be assigned before either is called, since
 * counts, intervals and patterns are read from it.
 */
using System.Collections.Generic;
using UnityEngine;

// プレイヤーが保持している武器
public class UserWeapon
{
	// Properties
    public Weapon Weapon { private get; set; }
    public float AttackDelayCount { get; private set; }
    public int RemainAttackCount { get; private set; }
    public float ReloadDelayCount { get; private set; }
    public Player Player { get; private set; }
    public int AttackCount { get { return Weapon.attackCount; } }
    public float AttackInterval { get { return Weapon.attackInterval; } }
    public float ReloadInterval { get { return Weapon.reloadInterval; } }
	public string Name { get { return Weapon.name; } }
	public Weapon.Bullet[] bullets { get { return Weapon.bullets; } }

	public UserWeapon(Player player)
	{
		this.Player = player;
	}

    // Public Methods
    public void TryAttack(float attackBoost, Vector3 pos, float timeCount, bool isRightHand, float attackerVelocityX)
    {
		// Fires only while attacks remain and the cooldown is below zero; an AttackDelayCount of
		// exactly 0 still blocks.
		if(RemainAttackCount <= 0 || AttackDelayCount >= 0)
		{
			return;
		}

		// 次の発射時間
	    AttackDelayCount = AttackInterval;
		
		// 残りの攻撃回数の消費
		RemainAttackCount--;
		
		// 攻撃が残っていなかったら再装着の時間
		if (RemainAttackCount <= 0)
	    {
		    ReloadDelayCount = ReloadInterval;
	    }

		bool isFirstBullet = true;

		foreach(Weapon.Bullet b in bullets)
		{
			// Each pattern fires burst shots, each with its own position and angle from the hand
			// side and timeCount.
			for (int i = 0; i < b.burst; i++) 
			{
				Vector3 p = pos + b.GeneratePosition(isRightHand, timeCount);
				float angle = b.GenerateAngle(isRightHand, timeCount);

				// 射角自動補正
				if(b.autoAim > 0.0f)
				{
					Ray ray = new Ray(p, new Vector3(0.0f, 1.0f, 0.0f));
					Enemy en = UnitManager.Instance.FindNearestEnemy(ray, b.autoAim);
					if(en != null)
					{
						Vector3 toEnemy = en.transform.position - p;
						// Auto-aim treats the pattern angle as an offset from straight up: it
						// removes 90 and adds the direction to the enemy found from p along +Y.
						// Example: base 90 with an enemy directly right gives 90 - 90 + 0 = 0.
						angle -= 90.0f;
						angle += Mathf.Atan2(toEnemy.y, toEnemy.x) * Mathf.Rad2Deg;
					}
				}

				// 射角を自分の移動速度で補正
				if(b.angleByAttakerMove != 0.0f)
				{
					// Moving right lowers the angle and moving left raises it by
					// angleByAttakerMove; zero velocity leaves it unchanged.
					if(attackerVelocityX > 0.0f)
						angle -= b.angleByAttakerMove;
					if(attackerVelocityX < 0.0f)
						angle += b.angleByAttakerMove;
				}

				// 発射する
				Dictionary<string, object> args = new Dictionary<string, object>()
				{
					{ "velocity", b.GenerateVelocity() },
					{ "angle", angle }
				};

				if (b.followAttacker)
				{
					args.Add("playerID", Player.ID());
				}

                // 角度からレイキャストしてposからの距離を取得、shotのデフォルト長以上なら指定.
                if (b.requireDistanceToTarget)
                {
					Vector3 f = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle),
					                        Mathf.Sin(Mathf.Deg2Rad * angle),
					                        0.0f);
					Ray r = new Ray(p, f);
                    RaycastHit hitInfo;
                    // The ray hits only the Enemy layer; on a hit, length is the distance plus
                    // 0.1, and on a miss no length is passed, so a shot such as Lightning keeps
                    // its default length.
                    if (Physics.Raycast(r, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Enemy")))
                    {
                        args.Add("length", (hitInfo.point - p).magnitude + 0.1f);
                    }
                }

                // バーストする場合、weaponからの分のみ音を出す
				UnitManager.Instance.CreateShot(null, b.type, p, (int)(b.Attack(Weapon.AttackAbility) * attackBoost), args, isFirstBullet);
				isFirstBullet = false;
			}
		}
    }

    public void Update(float deltaTime)
    {
        // 発射しできるまでの時間が経過していたら、次の撃てるまでの時間を減らす
        AttackDelayCount -= deltaTime;
        // 発射できる状態でない時間
        ReloadDelayCount -= deltaTime;

        // 次の装填までの時間が経過していて、残りの攻撃回数が0だったら攻撃回数の回復
        if (ReloadDelayCount < 0f && RemainAttackCount <= 0) {
			RemainAttackCount = AttackCount;
		}

	}
}
