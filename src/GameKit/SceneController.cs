using System;
using UnityEngine;

namespace GameKit
{
	// A scene's controller. Locator calls these as it switches from one scene to another.
	public class SceneController : MonoBehaviour
	{
		internal bool mIsCreated;

		public virtual void OnCreate() { }
		public virtual void OnWillAppear(object parameter, Action<bool> completion) { completion(true); }
		public virtual void OnAppear() { }
		public virtual void OnDisappear() { }
		public virtual void OnDidDisappear() { }
		public virtual void OnCancelWillAppear() { }
	}
}
