/*
 * Abstract base for field deck controllers: subclasses must accept and expose an array of unit
 * controllers, refresh them (optionally forced) and set their samurai.
 */
namespace Samurai.App.Field
{
	using System;
	using UnityEngine;

	public abstract class aPrefabControllerFieldUIDeck : aPrefabController
	{
		public aPrefabControllerFieldUIDeck(aSceneController parentScene) : base (parentScene)
		{
		}

		public abstract void setUnit(cPrefabControllerFieldUIUnit[] unit);

		public abstract void updateUnit(Boolean force = false);

		public abstract cPrefabControllerFieldUIUnit[] Unit
		{
			get;
		}

		public abstract void SetDeckSamurai();
	}
}
