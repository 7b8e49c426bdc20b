using UnityEngine;

namespace GameKit
{
	public class Locator
	{
		private SceneController mCurrent;

		public static readonly Locator SharedInstance = new Locator();

		// Asks the T in the scene to appear; once it completes with true, it replaces the current one.
		public void ActivateController<T>(object parameter) where T : SceneController
		{
			T next = Object.FindObjectOfType<T>();
			if (!next.mIsCreated) {
				next.mIsCreated = true;
				next.OnCreate();
			}
			next.OnWillAppear(parameter, (ok) => {
				if (!ok) {
					next.OnCancelWillAppear();
					return;
				}
				SceneController previous = mCurrent;
				mCurrent = next;
				if (previous != null) {
					previous.OnDisappear();
				}
				next.OnAppear();
				if (previous != null) {
					previous.OnDidDisappear();
				}
			});
		}
	}
}
