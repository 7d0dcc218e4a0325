/*
 * Abstract base for demo events that adds nothing beyond aMbEvent.
 */
using UnityEngine;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Class:aMbDemoEvent
	/// </summary>
	public abstract class aMbDemoEvent : aMbEvent
	{
		protected aMbDemoEvent() {}
	}
}
