/*
 * Registers a kunoichi actor controller in the component menu; each lifecycle override only calls
 * the base aMbActorController and adds nothing.
 */
using UnityEngine;

[AddComponentMenu("Samurai/Actor Controller/Common/kunoichi_001")]
/// <summary>
/// くのいち
/// </summary>
public class cMbActorControllerCommonkunoichi_001 : Samurai.App.aMbActorController
{
	public cMbActorControllerCommonkunoichi_001()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
	}
}
