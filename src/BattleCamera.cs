/*
 * Follows the player horizontally in FixedUpdate. It aims ahead of the player by 1.5 times the
 * player's horizontal velocity and clamps that point to GameConsts.BattleCameraArea. The first
 * step that has a player after a step without one (willJump) snaps straight to the target.
 * Otherwise the target is eased toward the aim point, and the camera eases toward the target.
 * Vibrate fires a shake trigger on the child animator.
 */
using System;
using QuailLib;
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
    private Animator mAnimator;

    private void Awake()
    {
        mAnimator = GetComponentInChildren<Animator>();
    }

    public void Vibrate()
    {
        mAnimator.SetTrigger("Vibrate");
    }

    private float mTargetX = 0;
    private void FixedUpdate()
    {
        if (Battle.Instance.Player == null)
        {
            // With no player, the camera snaps the next time one appears instead of easing from an
            // old position.
            willJump = true;
        }
        else
        {
            // Look-ahead example: player at x 2 moving at 4 gives an aim point of 8.
            float nextPositionX = Battle.Instance.Player.transform.position.x + Battle.Instance.Player.rigidbody.velocity.x * 1.5f;
            // When the player has stopped and the camera sits between the player and a target on
            // the far side, the target is pulled back to the camera, so it stops drifting away
            // from the player.
            if (Battle.Instance.Player.rigidbody.velocity.x == 0
                && mTargetX.CompareTo(transform.position.x) == transform.position.x.CompareTo(Battle.Instance.Player.transform.position.x))
            {
                mTargetX = transform.position.x;
            }
            if (nextPositionX < GameConsts.BattleCameraArea.xMin)
            {
                nextPositionX = GameConsts.BattleCameraArea.xMin;
            }
            if (nextPositionX > GameConsts.BattleCameraArea.xMax)
            {
                nextPositionX = GameConsts.BattleCameraArea.xMax;
            }
            if (willJump)
            {
                willJump = false;
                mTargetX = nextPositionX;
                transform.Translate(mTargetX - transform.position.x, 0, 0);
            }
            else
            {
                mTargetX = QuailLib.Math.Ease(mTargetX, nextPositionX, Time.fixedDeltaTime, 0.7f);
                float dx = mTargetX - transform.position.x;
                // The move covers a fraction of the remaining gap, doubled, so the camera trails
                // the eased target instead of matching it.
                float gap = 2 * dx * QuailLib.Math.Ease(0f, 1f, Time.fixedDeltaTime, 0.9f);

                transform.Translate(gap, 0, 0);
            }
        }
    }

    private bool willJump = true;
}
