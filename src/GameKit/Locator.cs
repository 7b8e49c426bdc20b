using UnityEngine;

namespace GameKit
{
	public class Locator
	{
		private SceneController mCurrent;

		public static readonly Locator SharedInstance = new Locator();

		/// <summary>
		/// Finds the T in the scene and asks it to appear with the parameter. Once it completes with
		/// true it becomes current: the old one disappears, T appears, then the old one did disappear.
		/// </summary>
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
