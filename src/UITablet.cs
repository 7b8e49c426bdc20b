/*
 * Treats a screen as a tablet when height divided by width is at least 0.75. On a tablet, Awake
 * sets the camera's orthographic size to 1.5. ChangePanelSize sets the clip height to 1152 (768 /
 * (2/3)) and the clip width to that height times the screen's width-to-height ratio.
 */
using UnityEngine;

public class UITablet : MonoBehaviour {

	public static float scaleSize = 2f/3f;
	public const int screenHeight = 768;
	public static bool IsTablet(){
		return (Screen.height / (float)Screen.width) >= 3/4f;
	}

	public static void ChangePanelSize(GameObject gameObject){
		if(IsTablet()){
			var panel = gameObject.GetComponent<UIPanel>();
			var cr = panel.baseClipRegion;
			cr.z = (float)screenHeight * Screen.width / Screen.height / scaleSize;
			cr.w = screenHeight / scaleSize;
			panel.baseClipRegion = cr;
		}
	}

	private void Awake(){
		if(IsTablet()){
			GetComponent<Camera>().orthographicSize = 1f / scaleSize;
		}
	}
}
