using UnityEngine;
using Samurai.App.Common;

namespace Samurai
{
	namespace ThreeD
	{
		// バトルのデモをどこのRootの元に表示するかの列挙
		public enum eBattleDemoExecutor
		{
			/// <summary>
			/// Owner, Target and teams take 0 to 3; ExtraActor0 to 7 follow at 4 to 11, matching
			/// the eight extra-actor slots.
			/// </summary>
			Owner,			// 攻撃加害者
			Target,			// 攻撃被害者
			OwnerTeam,			// 攻撃加害者のチーム
			TargetTeam,			// 攻撃被害者のチーム

			ExtraActor0,
			ExtraActor1,
			ExtraActor2,
			ExtraActor3,
			ExtraActor4,
			ExtraActor5,
			ExtraActor6,
			ExtraActor7,
		};

		// バトルのデモをどこのRootの元に表示するかの列挙
		public enum eBattleDemoParticlePosition
		{
			/// <summary>
			/// Zero sits at 4 here, so ExtraActor values are one higher than in
			/// eBattleDemoExecutor; they cannot be cast between the two enums.
			/// </summary>
			Owner,			// 攻撃加害者
			Target,			// 攻撃被害者
			OwnerTeam,			// 攻撃加害者のチーム
			TargetTeam,			// 攻撃被害者のチーム
			Zero,				// ゼロ地点
			ExtraActor0,
			ExtraActor1,
			ExtraActor2,
			ExtraActor3,
			ExtraActor4,
			ExtraActor5,
			ExtraActor6,
			ExtraActor7,
			
		    /// <summary>
		    /// Camera comes last at 13.
		    /// </summary>
		    Camera,			// カメラ
		};

		// バトルのデモ演出の種類
		public enum eBattleDemoParamType
		{
			/// <summary>
			/// Values are implicit and in creation order; data storing these as numbers depends on
			/// each entry keeping its place, so add new ones only at the end.
			/// </summary>
			ChangeExecutor,					// 演出者を変える
			Message,						// 演出者へのMessage
			MessageString,					// 演出者への文字列付きMessage
			MessageInt,						// 演出者への数値付きMessage
			MessageFloat,					// 演出者への浮動小数点付きMessage
			MechanimBool,					// 演出者のMechanimBool設定
			MechanimInt,					// 演出者のMechanimInt設定
			MechanimFloat,					// 演出者のMechanimFloat設定
			ResetTransform,                 // 演出者のTransform情報を初期化
			ResetTransformAll,              // 全演出者のTransform情報を初期化

			EntireCamera,					// 全体を映すカメラをセットする
			FixationCamera,					// 固定型追尾カメラをセットする
			FollowupCamera,					// 移動型追尾カメラをセットする
			BattlePointCameraAnimation,		// 固定型追尾カメラのAnimationを再生する
            ResetCamera,					// カメラを加害者のみに向ける
			DemoCamera,						// 演出カメラをセットする
            CameraShake,                    // カメラを振動させる
            ExecutorShake,                  // 加害者の親を振動させる

			InstantiateParticle,			// 演出用Effectの生成
			InstantiateParticleAll,			// すべての演出用effectの生成
			InstantiateCommonSettingParticle,		// 演出用ArrangeをもとにしたEffectの生成
			InstantiateCommonSettingParticleAll,		// 演出用ArrangeをもとにしたすべてのEffectの生成

			PlaySE,						// SEの再生
			PlayVoice,					// ボイスの再生
			FadeIn,						// 全体を明るくする
			FadeOut,						// 全体を暗くする
			FadeOutWhite,					// 全体を白く霞ませる
			FadeOutBlack,					// 全体を黒く霞ませる
			ActorDisplay,					// 描画ON/OFFデータの変更設定

			ChangeFieldColor,				// フィールドのライトカラー設定
			ResetFieldColor,				// フィールドのライトカラーをリセット設定
			MechanimPlay,					// 演出用モーションの再生

			/// <summary>
			/// Child-demo entries control chaining to sub-demos.
			/// </summary>
			AddToChildDemo,					// 子に登録
			PlayNextChildDemo,				// 次の子に変える
			ChangeNextChildDemo,			// 明示的に次の子に変える
			
			ChangeGlobalAmbient,				// アンビエントの色変更 Global
			ResetGlobalAmbient,					// アンビエントの色変更をデフォルトに戻す Global
			ChangeFieldColorEx,					// フィールドのライトカラー設定 色指定付き
			ResetFieldColorEx,					// フィールドのライトカラーをデフォルトに戻す 色指定付き

			MoveExecutorPosition,			// 演出者の座標移動（相対値）
			MoveExecutorRotationEuler,			// 演出者の回転（相対値）

			InstantiateParticleNode,			// ノード付きのEffectの生成

			EntireLastCamera,				// 全体を映すカメラをセットする（最後に対象をフォーカスした状態になる）
			
			MoveGlobalCameraNormalAttack,	// グローバルカメラを通常攻撃に向けて動かす
			MoveGlobalCameraLastEntire,	    // グローバルカメラを最後の引きの構図のアニメに向けて動かす
			MoveGlobalCameraNormalMagic,	// グローバルカメラを通常魔法に向けて動かす
			GlobalCamera,					// グローバルカメラのアニメを再生

			GlobalCameraCurrentSetting,	// グローバルカメラを現在の設定に合うように再生

            MoveGlobalCameraToEntire,		// グローバルカメラを全体構図に向けて動かす

            MotionBlur,						// モーションブラー設定
            CameraShakeParams,              // カメラシェイクパラメータ変更

            TimeScale,						// TimeScale の変更
            ChangeCharacterColor,			// モデルの色加算と乗算指定

            ResetCharacterColor,			// モデルの色設定のデフォルト化

            ShowPursuanceUI,				//追撃のUI表示

	        /// <summary>
	        /// Absolute moves pair with the relative MoveExecutorPosition and
	        /// MoveExecutorRotationEuler.
	        /// </summary>
	        MoveExecutorPositionAbs,		// 演出者の座標移動（絶対値）
	        MoveExecutorRotationEulerAbs,		// 演出者の回転（絶対値）

	        ChangeBackgroundColor,			// 背景色の変更

	        AddToChildDemoAllOut,			// 子孫に登録(軽量化用に孫以下は全部止める

			SetExecutorMovePosition,					// バトルポイントに重ねる事による移動指定

			ChangeExecutorTexture,			//対象を演出者にしてテクスチャのメッシュを変える

			CreateWindResource,				//風エフェクトの生成

			CreateWindResourcePrimitive,	//風エフェクトの生成Primitive版

			PlayBattlePointMotion,			//バトルポイント上にいる場合のキャラのモーション再生

			MessageAllString,				// 加害者・被害者両者への文字列付きMessage
			MessageAll,						// 加害者・被害者両者へのMessage
			MessageAllInt,					// 加害者・被害者両者への数値付きMessage
			MessageAllFloat,				// 加害者・被害者両者への浮動小数点付きMessage

			ResetRotationDelay,				// 回転のディレイのリセット

			ChangeBoundSizes,				// バウンドサイズの変更

			ResetBoundSizes,				// バウンドサイズのリセット

			MoveGlobalCameraNormalMagicTeam,// 全体の魔法向けグローバルカメラを向かわせる

			MechanimSpeed,					// mechanimのSpeedを設定する

			SetParticleLayer,				// パーティクルLayerのセット

			SetBattlePointOneOnOnePosition,    // バトルポイントをOneOnOneの位置に移動

			InstantiateParticlePoint,		// ポイントだけを使った演出用Effectの生成
			InstantiateParticlePointActor,	// ポイント演出を加害者の足もとに生成する
			InstantiateElementParticle,		// 属性別パーティクルの生成

			MoveExecutorPositionMovingTarget,	// 演出者の座標移動（相対値）　被害者の座標に移動したものとして進む
			SetExecutorMovePositionMovingTarget,	// バトルポイントをペアキャラクター位置にずらした地点に、さらにキャラの配置でずらす（対象者の個性値に移動済みとしていずれかへずらす。上下逆に行く場合に有効）

			CameraTransform,				// CameraTransformのカメラ演出

			MoveGlobalCameraToEntireSamuraiNode,		// グローバルカメラを全体構図のBattlePointSamuraiNode

			MoveGlobalCameraNormalAttackV2,	// グローバルカメラを通常攻撃に向けて動かす(新)
			MoveGlobalCameraNormalMagicV2,	// グローバルカメラを通常魔法に向けて動かす(新)

			MessageAnimationCurve,				// AnimationCurveの内容を変えられるMessage

			ChangeAlpha,					// All執行者のアルファ値を変える

			/// <summary>
			/// Registers into a free ExtraActor slot 0 to 7; DestroyExtraActor removes one.
			/// </summary>
			InstantiateExtraActor,			// Actorを演出時点で演出に登録する。ExtraActor空きランク0-7に登録
			DestroyExtraActor,				// 演出に登録したActorを演出で破棄する。

			MechanimPlayIdle,				// idle用モーション再生

			CallActionFeedback,				// アクションフィードバック用パーティクルのエフェクトを発動

            SuperinposeFBXCameraOnExecutor, // FBXのカメラをエグゼキューターに重ねる

            /// <summary>
            /// SkipBegin and SkipEnd mark the span a skip jumps over.
            /// </summary>
            SkipBegin,						// スキップの開始時点を指定
            SkipEnd,						// スキップの終了時点を指定

            InstantiateParticlePointBaseScale,	// ポイント演出でスケール設定が相対値

            ChangeExecutorFace,             //　顔表情を変更(原則futawakiDamage以外に変える時はDamageFaceが必要な用途に限られる)
            ChangeAniCon,                   //　Anim×Boolを様式を実行時に変更して起動する。比較テキスト用
            ChangeAniConDefault,            //　Anim×Boolを様式を実行時に変更して起動した場合における復帰

            ChangeFieldPosition,            //　FIELDを移動させる

            ChangeFieldRotation,            //　FIELDを角度変更させる

            ChangeFieldScale,               //  FIELDにスケールを指定

            /// <summary>
            /// Last entry; anything added goes after it to keep earlier values.
            /// </summary>
            AllAttackFinishCutIn,           // 敵全体攻撃が終わったとき味方がズラッといるカットを確認するためのやつ
        };

		// Executorによらない共通パラメータ
		public enum eBattleDemoSound {
			/// <summary>
			/// None at 0 plays with no actor as the source.
			/// </summary>
			None,
			Owner,
			Target,
		}

		// バトルのデモのカメラの種類
		public enum eBattleDemoCamType
		{
			/// <summary>
			/// None is last, so Entire is 0, the default.
			/// </summary>
			Entire,
			Fixation,
			Followup,
			Demo,
			Global,
			FBX,
			None,
		}

		// バトルのデモの表示対象
		public enum eBattleDemoDispMode
		{
			Owner,
			Target,
			OwnerAndTarget,
			All,
			OwnerAndTargetAndSamurai,
			OwnerAndTargetAndEnemy,
		}

		// バトルのデモの処理方式
		public enum eBattleDemoProcessingType
		{
			/// <summary>
			/// Legacy is 0 and is the default.
			/// </summary>
			Legacy,
			Local,
			World,
			FBX,
		}

		// バトルポイントのカメラ
		public enum eBattlePointCamera
		{
			/// <summary>
			/// None at 0 means no battle-point camera.
			/// </summary>
			None,
			Fixation,
			Followup,
		}

		// バトルポイントの全体カメラの種類
		public enum eBattlePointSamuraiEntireCameraType
		{
			/// <summary>
			/// Max equals the count of four camera types.
			/// </summary>
			Whole,
			DiagonallyBehind,
			Zoom,
			ZoomNear,
			Max,
		}

		// CameraTransformのカメラ演出の種類
		public enum eCameraTransform
		{
			/// <summary>
			/// None at 0 means no transform.
			/// </summary>
			None,
			Zoom,
			Rotate,
			ZoomForTarget,
		}
	}
}
