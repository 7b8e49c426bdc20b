/*
 * Base for shots holding an id, an ownership flag and an attack value, with per-type setup from
 * named arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Shot : MonoBehaviour
{
	[HideInInspector]
	public string id;

	[HideInInspector]
	public bool isMine;

	[HideInInspector]
	public int attack;

    abstract public void Initialize(Dictionary<string, object> args);
}
