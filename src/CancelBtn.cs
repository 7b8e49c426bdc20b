/*
 * Uses the sprite's screen rectangle as a hit area and calls BattleUI.OnTapCancelBtn while the
 * left mouse button is held inside it.
 */
using UnityEngine;

public class CancelBtn : MonoBehaviour
{
    [SerializeField]
    private Camera camera = null;

    private Rect mScreenRect;

    private void OnEnable()
    {
        var sprite = GetComponent<UI2DSprite>();
        var minPos = camera.WorldToScreenPoint(sprite.worldCorners[0]);
        var maxPos = camera.WorldToScreenPoint(sprite.worldCorners[2]);
        // The rectangle comes from the bottom-left and top-right world corners when the button is
        // enabled. It is not recomputed if the sprite moves later.
        mScreenRect = new Rect(minPos.x, minPos.y, maxPos.x - minPos.x, maxPos.y - minPos.y);
    }

    private void Update()
    {
        // GetMouseButton reports a held button, so the call repeats every frame the press stays
        // inside.
        if (Input.GetMouseButton(0))
        {
            var pos = Input.mousePosition;
            if (mScreenRect.Contains(pos))
            {
                BattleUI.Instance.OnTapCancelBtn();
            }
        }
    }
}
