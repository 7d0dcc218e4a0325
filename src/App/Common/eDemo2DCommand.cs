namespace Samurai.App.Common {
	//コマンド
	public enum eDemo2DCommand {
		/// <summary>
		/// Values 0 to 35 are implicit by position, so new commands belong just after
		/// SoundDataReleaseDirect to keep every earlier number.
		/// </summary>
		FadeIn = 0,			//フェードイン
		FadeOut,			//フェードアウト

		WhiteIn,			//ホワイトイン
		WhiteOut,			//ホワイトアウト

		Wait,				//待機

		BgSet,				//背景設定
		EffectPlay,			//エフェクト再生

		Print,				//テキスト表示
		SePlay,				//SE再生

		BgmPlay,			//BGM再生
		BgmStop,			//BGM停止
		JinglePlay,			//ジングル再生

		Goto,				//ジャンプ

		Select2,			//２択選択肢

		WaitCommandAll,		//コマンド同期待機

		PictureOn,			//画像表示
		PictureOff,			//画像を非表示

		BgWipe,				//背景フェード(ワイプ)
		BgChange,			//背景切り替え
		TextColorSet,		//テキストの色の指定
		TextColorReset,		//テキストの色をリセット
		TextPrintSpeed,		//文字の表示速度を設定

		SePlayDirect,		//SE直接再生
		BgmPlayDirect,		//BGMを直接再生
		JinglePlayDirect,	//ジングルを直接再生

		WaitTap,			//画面のタップで再生再開させる
		CallApp,			//アプリの特殊処理を呼ぶ
		WaitApp,			//アプリの特殊処理の終了待ち

		SoundDataLoad,		//SE再生用の音データ事前ロード
		SoundDataRelease,	//SE再生用の音データ解放

		VoicePlay,			//ボイスを再生
		VoicePlayDirect,

		SoundStop,
		SoundStopDirect,

		BgFadeColor,		//背景をカラーフェード
		FgFadeColor,		//手前をカラーフェード

		SoundDataReleaseDirect,	//SE再生用の音データ解放

		//キャラクター関連
		CharaEntry = 100,	//キャラクターの登場
		CharaRemove,	//キャラクターの退出(削除)
		CharaMove	,	//キャラクターの移動
		CharaTalk	,	//キャラクターの会話
		CharaShake	,	//キャラクターの振動
		CharaJump	,	//キャラクターのジャンプ
		CharaEmotion,	//キャラクターのEmotion演出
		CharaFace	,	//キャラクターの表情
		CharaShade	,	//キャラクターの影
		CharaScale	,	//キャラクターのスケール変化
		CharaAdjust	,	//キャラクターの表示調整
		CharaEntryEx,	//キャラクターの登場

		//コードの処理用
		Label = 200,	//ラベル
		/// <summary>
		/// 255 is the largest value a single byte holds.
		/// </summary>
		Exit = 255,		//終了
	}
}
