using UnityEngine;
using Samurai.App.Common;

namespace Samurai
{
	namespace ThreeD
	{
		// バトルのデモの種類
		public enum eBattleDemoParamType_AlignmentSequence
		{
			/// <summary>
			/// Same names as eBattleDemoParamType sorted alphabetically, so the numbers differ;
			/// convert by name, not by casting the value.
			/// </summary>
			ActorDisplay,		// 描画ON/OFFデータの変更設定
			AddToChildDemo,		// 子に登録
			AddToChildDemoAllOut,	// 子孫に登録(軽量化用に孫以下は全部止める
			AllAttackFinishCutIn,		// 敵全体攻撃が終わったとき味方がズラッといるカットを確認するためのやつ
			BattlePointCameraAnimation,		// 固定型追尾カメラのAnimationを再生する
			CallActionFeedback,	// アクションフィードバック用パーティクルのエフェクトを発動
			CameraShake,					// カメラを振動させる
			CameraShakeParams,				// カメラシェイクパラメータ変更
			CameraTransform,    // CameraTransformのカメラ演出
			ChangeAlpha,			// All執行者のアルファ値を変える
			ChangeAniCon,			// Anim×Boolを様式を実行時に変更して起動する。比較テキスト用
			ChangeAniConDefault,			// Anim×Boolを様式を実行時に変更して起動した場合における復帰
			ChangeBackgroundColor,			// 背景色の変更
			ChangeBoundSizes,				// バウンドサイズの変更
			ChangeCharacterColor,			// モデルの色加算と乗算指定
			ChangeExecutor,					// 演出者を変える
			ChangeExecutorFace,			// 顔表情を変更(原則futawakiDamage以外に変える時はDamageFaceが必要な用途に限られる)
			ChangeExecutorTexture,	//対象を演出者にしてテクスチャのメッシュを変える
			ChangeFieldColor,				// フィールドのライトカラー設定
			ChangeFieldColorEx,				// フィールドのライトカラー設定 色指定付き
			ChangeFieldPosition,			// FIELDを移動させる
			ChangeFieldRotation,			// FIELDを角度変更させる
			ChangeFieldScale,            // FIELDにスケールを指定
			ChangeGlobalAmbient,				// アンビエントの色変更 Global
			ChangeNextChildDemo,			// 明示的に次の子に変える
			CreateWindResource,				//風エフェクトの生成
			CreateWindResourcePrimitive,	//風エフェクトの生成Primitive版
			DemoCamera,						// 演出カメラをセットする
			DestroyExtraActor,			// 演出に登録したActorを演出で破棄する。
			EntireCamera,					// 全体を映すカメラをセットする
			EntireLastCamera,				// 全体を映すカメラをセットする（最後に対象をフォーカスした状態になる）
			ExecutorShake,                  // 加害者の親を振動させる
			FadeIn,						// 全体を明るくする
			FadeOut,						// 全体を暗くする
			FadeOutBlack,					// 全体を黒く霞ませる
			FadeOutWhite,					// 全体を白く霞ませる
			FixationCamera,					// 固定型追尾カメラをセットする
			FollowupCamera,					// 移動型追尾カメラをセットする
			GlobalCamera,					// グローバルカメラのアニメを再生
			GlobalCameraCurrentSetting,	// グローバルカメラを現在の設定に合うように再生
			InstantiateCommonSettingParticle,		// 演出用ArrangeをもとにしたEffectの生成
			InstantiateCommonSettingParticleAll,		// 演出用ArrangeをもとにしたすべてのEffectの生成
			InstantiateElementParticle,		// 属性別パーティクルの生成
			InstantiateExtraActor,			// Actorを演出時点で演出に登録する。ExtraActor空きランク0-7に登録
			InstantiateParticle,			// 演出用Effectの生成
			InstantiateParticleAll,			// すべての演出用effectの生成
			InstantiateParticleNode,			// ノード付きのEffectの生成
			InstantiateParticlePoint,		// ポイントだけを使った演出用Effectの生成
			InstantiateParticlePointActor,	// ポイント演出を加害者の足もとに生成する
			InstantiateParticlePointBaseScale,	// ポイント演出でスケール設定が相対値
			MechanimBool,					// 演出者のMechanimBool設定
			MechanimFloat,					// 演出者のMechanimFloat設定
			MechanimInt,					// 演出者のMechanimInt設定
			MechanimPlay,					// 演出用モーションの再生
			MechanimPlayIdle,				// idle用モーション再生
			MechanimSpeed,					// mechanimのSpeedを設定する
			Message,						// 演出者へのMessage
			MessageAll,						// 加害者・被害者両者へのMessage
			MessageAllFloat,				// 加害者・被害者両者への浮動小数点付きMessage
			MessageAllInt,					// 加害者・被害者両者への数値付きMessage
			MessageAllString,				// 加害者・被害者両者への文字列付きMessage
			MessageAnimationCurve,				// AnimationCurveの内容を変えられるMessage
			MessageFloat,					// 演出者への浮動小数点付きMessage
			MessageInt,						// 演出者への数値付きMessage
			MessageString,					// 演出者への文字列付きMessage
			MotionBlur,						// モーションブラー設定
			MoveExecutorPosition,			// 演出者の座標移動（相対値）
			MoveExecutorPositionAbs,		// 演出者の座標移動（絶対値）
			MoveExecutorPositionMovingTarget,	// 演出者の座標移動（相対値）　被害者の座標に移動したものとして進む
			MoveExecutorRotationEuler,			// 演出者の回転（相対値）
			MoveExecutorRotationEulerAbs,		// 演出者の回転（絶対値）
			MoveGlobalCameraLastEntire,	    // グローバルカメラを最後の引きの構図のアニメに向けて動かす
			MoveGlobalCameraNormalAttack,	// グローバルカメラを通常攻撃に向けて動かす
			MoveGlobalCameraNormalAttackV2,	// グローバルカメラを通常攻撃に向けて動かす(新)
			MoveGlobalCameraNormalMagic,	// グローバルカメラを通常魔法に向けて動かす
			MoveGlobalCameraNormalMagicV2,	// グローバルカメラを通常魔法に向けて動かす(新)
			MoveGlobalCameraNormalMagicTeam,// 全体の魔法向けグローバルカメラを向かわせる
			MoveGlobalCameraToEntire,		// グローバルカメラを全体構図に向けて動かす
			MoveGlobalCameraToEntireSamuraiNode,		// グローバルカメラを全体構図のBattlePointSamuraiNode
			PlayBattlePointMotion,			//バトルポイント上にいる場合のキャラのモーション再生
			PlayNextChildDemo,				// 次の子に変える
			PlaySE,						// SEの再生
			PlayVoice,					// ボイスの再生
			ResetBoundSizes,				// バウンドサイズのリセット
			ResetCamera,					// カメラを加害者のみに向ける
			ResetCharacterColor,			// モデルの色設定のデフォルト化
			ResetFieldColor,				// フィールドのライトカラーをリセット設定
			ResetFieldColorEx,					// フィールドのライトカラーをデフォルトに戻す 色指定付き
			ResetGlobalAmbient,					// アンビエントの色変更をデフォルトに戻す Global
			ResetRotationDelay,				// 回転のディレイのリセット
			ResetTransform,                 // 演出者のTransform情報を初期化
			ResetTransformAll,              // 全演出者のTransform情報を初期化
			SetBattlePointOneOnOnePosition,    // バトルポイントをOneOnOneの位置に移動
			SetExecutorMovePosition,		// バトルポイントに重ねる事による移動指定
			SetExecutorMovePositionMovingTarget,	// バトルポイントをペアキャラクター位置にずらした地点に、さらにキャラの配置でずらす（対象者の個性値に移動済みとしていずれかへずらす。上下逆に行く場合に有効）
			SetParticleLayer,				// パーティクルLayerのセット
			ShowPursuanceUI,				//追撃のUI表示
			SkipBegin,						// スキップの開始時点を指定
			SkipEnd,						// スキップの終了時点を指定
			SuperinposeFBXCameraOnExecutor, // FBXのカメラをエグゼキューターに重ねる
			/// <summary>
			/// This list must hold each member of eBattleDemoParamType; a name added there and not
			/// here has no match here.
			/// </summary>
			TimeScale,						// TimeScale の変更
			
		};
	}
}
