/*
 * Sound events as public Action fields behind the static Instance set in Awake; as the tests
 * check, each bool event plays its AudioSource on true and stops it on false.
 */
using System;
using UnityEngine;

public class SoundDelegate : MonoBehaviour
{
	public static SoundDelegate Instance;

	public Action<bool> GamePlayNormalSound = delegate { };
	public Action<bool> GamePlayPoliceChaseSound = delegate { };
	public Action<bool> GamePlayCriminalChaseSound = delegate { };
	public Action<bool> LevelSuccessSound = delegate { };
	public Action<bool> LevelFailSound = delegate { };
	public Action ButtonClickSound = delegate { };
	public Action InHurrySound = delegate { };
	public Action CatchCarSound = delegate { };
	public Action KeepQuiteSound = delegate { };
	public Action GoGoSound = delegate { };
	public Action PlayGameOverSound = delegate { };

	void Awake ()
	{
		Instance = this;
	}
}
