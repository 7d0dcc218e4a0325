/*
 * Times a fade shown around the all-attack cut-in. CreateFromObject copies a given object under
 * the UI root and attaches it to this controller. Show starts timing, and Update sets IsFinished
 * once the base animation is no longer playing and TIME_MAX has passed.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 一斉攻撃時のカットインフェードコントローラークラス
	/// </summary>
	public class cPrefabControllerBattleUIAllAttackCutInFade : aPrefabController
	{
		const float TIME_MAX		= 0.5f;

		private float						m_Timer;
		private bool 						m_Started;
		private bool						m_Finished;

	   	public cPrefabControllerBattleUIAllAttackCutInFade( aSceneController parentScene ) : base( parentScene ){
		}

		public void CreateFromObject( GameObject src ){
			cResourceManager rm = ParentScene.ResourceManager;
			GameObject obj = UnityEngine.Object.Instantiate( src ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( obj , cUtility.GetRoot( eLayer.UI , true ) , true );
			rm.AttachPrefabUI( obj , this , eLayer.UI );
		}

		public override void Show( float delay = 0f ){
			base.Show(delay);
			m_Started = true;
			m_Finished = false;
		}

		public override void Awake(){
			this.ShowInit();
		}
		public override void Start(){
			this.InitializeEnd();
		}

		public override void Update(){
			if(!this.IsInitialize ){
				return;
			}

			if( this.IsPlaying ){
				return;
			}

			if( !m_Started ){
				return;
			}

			if( !m_Finished ){
				// The check runs before the add, so IsFinished turns true on the frame after the
				// timer has already reached 0.5 s.
				if( m_Timer >= TIME_MAX ){
					m_Finished = true;
				}
				m_Timer += Time.deltaTime;
			}
		}
		public bool IsFinished{
			get{
				return m_Finished;
			}
		}
	}
}
