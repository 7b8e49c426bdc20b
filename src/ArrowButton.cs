/*
 * Tracks whether this button is held: a press sets the flag from its argument, drag start sets it,
 * and other drag events clear it.
 */
using UnityEngine;

public class ArrowButton : MonoBehaviour {
	// Properties
	public bool pressed { get; private set; }

	// Event Handlers
	void OnPress(bool o) {
		pressed = o;
	}

	void OnDragStart() {
		pressed = true;
	}

	void OnDragEnd() {
		pressed = false;
	}

	void OnDragOver() {
		pressed = false;
	}

	void OnDragOut() {
		pressed = false;
	}
}
