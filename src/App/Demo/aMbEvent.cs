/*
 * Abstract base for event components; subclasses must supply Load and Exec coroutines that take
 * the scene controller.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Demo
{
	/// <summary>
	/// Class:aMbEvent
	/// </summary>
	public abstract class aMbEvent : aMb
	{
		public abstract IEnumerator Load( aSceneController scene );
		public abstract IEnumerator Exec( aSceneController scene );

		protected aMbEvent() {}
	}
}
