/*
 * Shared helpers for the test classes. Menu builds a Host, applies saved settings and starts scene
 * 0; Game then presses Play and waits one second for scene 1. Tests run one at a time because
 * Engine's state, such as its log and quit flag, is static and shared by every Host.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the Host as a player would, with saved settings set first.</summary>
static class Play
{
	public static Host Menu(Action prefs = null)
	{
		Host host = new Host();
		// Settings go in after the constructor and before Start so the first scene sees them.
		prefs?.Invoke();
		host.Start();
		return host;
	}

	public static Host Game(Action prefs = null)
	{
		Host host = Menu(prefs);
		host.Do("MainMenu.PlayButtonEvent");
		host.Do("wait 1");
		return host;
	}

	public static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();
	public static T One<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
}
