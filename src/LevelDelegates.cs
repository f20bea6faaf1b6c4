/*
 * Level events as public Action fields with no-op defaults, reached through the static Instance
 * set in Awake.
 */
using System;
using UnityEngine;

public class LevelDelegates : MonoBehaviour
{
	public static LevelDelegates Instance;

	public Action<string> TimerOver = delegate { };
	public Action SetTheLevel = delegate { };
	public Action<GameObject> LevelHasSet = delegate { };

	void Awake ()
	{
		Instance = this;
	}
}
