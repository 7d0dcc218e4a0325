/*
 * Drives a scripted cutscene from an inspector-set array of SubSequence entries. startSequence
 * collects the entries with a matching id in array order, stops the previous run, and starts
 * playSequence. playSequence hands each entry to a handler coroutine chosen by its type, then
 * waits for the entry's time before moving to the next entry. The handlers switch objects,
 * effects, UI, textures, ambient light, material colors, lip sync and sound on or off. load must
 * run first, because the sound handlers use the managers it fetches. Per-material texture work is
 * kept in TextureCoroutine objects, so a new blink or lip sync can stop the old one, and sound
 * events are stored by event ID so playSoundEvent can fire them later.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;
using Samurai.Sound;
using System.Linq;

namespace Samurai.App.Demo
{
	/// <summary>
	/// 演出中に再生するサブシーケンスリスト
	/// </summary>
	/// <description>
	///	サブシーケンスのリストから簡単な演出をコントロールする
	/// </description>
	public class SubSequenceList : MonoBehaviour
	{
		/// <summary>
		/// Holds every entry for every id; startSequence filters it by id and keeps the array
		/// order.
		/// </summary>
		[SerializeField]
		SubSequence[] subSequences;
		Samurai.Sound.cSoundManager soundManager;
		Demo3dSoundManager demo3dSoundManager;
		Animator animator;
		/// <summary>
		/// Holds one TextureCoroutine per material instance; entries are only added, and later
		/// texture or lip-sync entries look them up by material.
		/// </summary>
		List<TextureCoroutine> textureCoroutineList = new List<TextureCoroutine>();
		/// <summary>
		/// Holds one SoundEvent per eventID; processSoundEvent adds or updates entries and
		/// playSoundEvent reads them.
		/// </summary>
		List<SoundEvent> soundEventList = new List<SoundEvent>();
		cAutoBoneManager autoBoneManager;
		/// <summary>
		/// Holds the playSequence enumerator of the latest startSequence call; stopping it halts
		/// the stepping only, and handler coroutines it already started keep running.
		/// </summary>
		System.Collections.IEnumerator currentCoroutine;
		
		/// <summary>
		/// load fetches the Animator only when this value equals SubSequenceType.Animator cast to
		/// int.
		/// </summary>
		[SerializeField]
		private int selectedSubSequenceType = -1;
		
		////////////////////////////////////////////////////////////////
		/// @fn	public IEnumerator Load ()
		/// 
		/// @brief	ロード処理を行う
		/// 
		/// @return	ロードの実行中はnull、終了時はIEnumeratorを返す
		////////////////////////////////////////////////////////////////
		public IEnumerator load ()
		{
			// These two managers are assigned only here, so the sound handlers and playSoundEvent
			// need load to have run first.
			soundManager = Samurai.Sound.cSoundManager.GetInstance (); // 音管理挿入
            demo3dSoundManager = Demo3dSoundManager.GetInstance();
			
			Debug.Log("SubSequenceList.load : " + gameObject.name);
			if( selectedSubSequenceType == (int)SubSequenceType.Animator ) {
				animator = GetComponent<Animator>();
				if( animator == null ) {
					Debug.Log("アニメーターをアタッチしてください");
				}
			}
			
			// All the work above runs synchronously, and the iterator form only lets callers yield
			// on it.
			yield break;
		}
		
		/// <summary>
		/// Gathers the entries whose id matches, then restarts playback; for example, ids [1,2,1]
		/// with id 1 give entries 0 and 2 in that order. When nothing matches, any sequence already
		/// running is left alone.
		/// </summary>
		public void startSequence( int id )
		{
			List<SubSequence> list = new List<SubSequence> ();
			for ( int i = 0; i < subSequences.Length; i++ ) {
				var subSequence = subSequences [i];
				
				if ( subSequence.id == id ) {
					list.Add( subSequence );
				}
			}
			
			if ( list.Count > 0 ) {
				// Replaces the running step loop so that two sequences don't interleave their
				// entries.
				if( currentCoroutine != null) { StopCoroutine( currentCoroutine ); }
				currentCoroutine = playSequence( list );
				StartCoroutine( currentCoroutine );
			}
		}
		
		/// <summary>
		/// Handlers are started and not awaited, so an entry's time is the delay before the next
		/// entry starts, not how long the entry itself runs.
		/// </summary>
		IEnumerator playSequence( List<SubSequence> list )
		{
			int counter = 0;
			int sequenceNum = list.Count;
			while ( counter < sequenceNum ) {
				var subSequence = list[counter];

				switch ( subSequence.type ) {
					case SubSequenceType.Animator:
						StartCoroutine( processAnimator( subSequence ) );
						break;
					case SubSequenceType.UI:
						StartCoroutine( processUI( subSequence ) );
						break;
					case SubSequenceType.Effect:
						StartCoroutine( processEffect( subSequence ) );
						break;
					case SubSequenceType.Sound:
						Debug.Log("play:" + subSequence.cuesheet + ":" + subSequence.cuename);
						StartCoroutine(processSound( subSequence ) );
						break;
					case SubSequenceType.Gameobject:
						StartCoroutine(processGameobject( subSequence ) );
						break;
					case SubSequenceType.Texture:
						StartCoroutine( processTexture( subSequence ) );
						break;
					case SubSequenceType.AmbientLight:
						StartCoroutine( processAmbientlight( subSequence ) );
						break;
					// Sound events only register cue settings and play nothing, so they run
					// synchronously.
					case SubSequenceType.soundEvent:
						processSoundEvent( subSequence );
						break;
					case SubSequenceType.MaterialColor:
						StartCoroutine( processMaterialColor( subSequence ) );
						break;
					case SubSequenceType.LipSync:
						StartCoroutine( processLipStnc( subSequence ) );
						break;
				}
				
				// With time 0 or less, the next entry starts in the same frame. Otherwise a
				// non-zero frameOrSec means time is in seconds; for example, time 30 with
				// frameOrSec 0 waits 30 / SequenceUtility.FPS seconds.
				if ( subSequence.time > 0f ) {
					float waitTime = subSequence.frameOrSec != 0 ? subSequence.time : subSequence.time / SequenceUtility.FPS;
					yield return new WaitForSeconds( waitTime );
				}
				
				counter++;
			}
		}
		
		IEnumerator processAnimator( SubSequence sequence )
		{
			if ( sequence.animator != null && sequence.triggername != string.Empty ) {
				sequence.animator.SetTrigger( sequence.triggername );
			}
			
			yield break;
		}
		
		/// <summary>
		/// Except for PlayPermanentlySE, every case is skipped while isDemo3dSkip is set, and the
		/// cue-based cases also need a non-empty cuename. The volume is assigned on the shared
		/// manager just before each play call.
		/// </summary>
		IEnumerator processSound( SubSequence sequence )
		{
  			switch( sequence.soundControl ) {
  				case SoundControl.PlayPermanentlySE:
  					soundManager.SubSEVolume = sequence.volume;
  					soundManager.PlaySE( sequence.permanentlySEType, sequence.isLoop );
  					break;
  				case SoundControl.playSE:
					if ( sequence.cuename != string.Empty && !demo3dSoundManager.isDemo3dSkip ) {
  						soundManager.SubSEVolume = sequence.volume;
  						cMbCriAtomSource src = soundManager.PlaySE( sequence.cuesheet, sequence.cuename, sequence.isLoop );
                        // Registers the played source with its cue names in demo3dSoundManager.
                        demo3dSoundManager.addSound(src, sequence.cuesheet, sequence.cuename);
  					}
  					break;
  				case SoundControl.playVoice:
					if ( sequence.cuename != string.Empty && !demo3dSoundManager.isDemo3dSkip ) {
						// A voice plays only while IsPlayBGM is false; otherwise it is logged and
						// dropped.
						if (!soundManager.IsPlayBGM)
						{
	  						soundManager.SubVoiceVolume = sequence.volume;
							cMbCriAtomSource src = soundManager.PlayVoiceForDemo( sequence.cuesheet, sequence.cuename, sequence.isLoop );
                            demo3dSoundManager.addSound(src, sequence.cuesheet, sequence.cuename);
						}
						else
						{
							Debug.Log("playVoice : BGM再生中");
						}
  					}
  					break;
  				case SoundControl.playBGM:
					if ( sequence.cuename != string.Empty && !demo3dSoundManager.isDemo3dSkip ) {
  						soundManager.SubBGMVolume = sequence.volume;
                        // BGM starts through demo3dSoundManager, while stopBGM below stops it
                        // through soundManager.
                        demo3dSoundManager.PlayBGM(sequence.cuesheet, sequence.cuename);
  					}
  					break;
  				case SoundControl.stopBGM:
					if ( !demo3dSoundManager.isDemo3dSkip ) {
  						soundManager.StopBGM();
  					}
  					break;
  				case SoundControl.playJingle:
					// A jingle goes through the same PlaySE path as a sound effect.
					if ( sequence.cuename != string.Empty && !demo3dSoundManager.isDemo3dSkip ) {
  						soundManager.SubSEVolume = sequence.volume;
  						// The jingle loops only when isLoop is set.
  						cMbCriAtomSource src = soundManager.PlaySE( sequence.cuesheet, sequence.cuename, sequence.isLoop );
                        demo3dSoundManager.addSound(src, sequence.cuesheet, sequence.cuename);
  					}
  					break;
  			}
			
			yield break;
		}
		
		/// <summary>
		/// Updates or inserts an entry by eventID; a second entry with the same eventID overwrites
		/// the cue sheet, cue name and volume of the first.
		/// </summary>
		public void processSoundEvent ( SubSequence sequence )
		{
			SoundEvent soundEvent = soundEventList.FirstOrDefault( e => e.id == sequence.eventID );
			if ( soundEvent == null ) {
				soundEventList.Add( new SoundEvent( sequence ) );
			} else {
				soundEvent.cueSheet = sequence.cuesheet;
				soundEvent.cueName = sequence.cuename;
				soundEvent.volume = sequence.volume;
			}
		}
		
		/// <summary>
		/// Plays a registered event through PlaySE without a loop argument; an unknown id is only
		/// logged.
		/// </summary>
		public void playSoundEvent ( int id )
		{
			SoundEvent soundEvent = soundEventList.FirstOrDefault( e => e.id == id );
			if ( soundEvent == null ) {
				Debug.Log("サウンドイベントが設定されていません");
			} else {
				if( soundEvent.cueName != string.Empty && !demo3dSoundManager.isDemo3dSkip ) {
					soundManager.SubSEVolume = soundEvent.volume;
					cMbCriAtomSource src = soundManager.PlaySE( soundEvent.cueSheet, soundEvent.cueName);
                    demo3dSoundManager.addSound(src, soundEvent.cueSheet, soundEvent.cueName);
				}
			}
		}
		
		/// <summary>
		/// Play activates the object before calling Play, because a particle system on an inactive
		/// object does not emit. Play and setActive_true also start a watcher that hides the effect
		/// when it finishes, while Stop leaves the object active.
		/// </summary>
		IEnumerator processEffect( SubSequence sequence )
		{
			if ( sequence.effect == null ) yield break;
			
			switch ( sequence.effectControl ) {
				case EffectControl.Play:
					sequence.effect.gameObject.SetActive( true );
					sequence.effect.Play();
					StartCoroutine( invisibleParticleSystemIfDead( sequence.effect ) );
					break;
				case EffectControl.Stop:
					sequence.effect.Stop();
					break;
				case EffectControl.setActive_true:
					sequence.effect.gameObject.SetActive( true );
					StartCoroutine( invisibleParticleSystemIfDead( sequence.effect ) );
					break;
				case EffectControl.setActive_false:
					sequence.effect.gameObject.SetActive( false );
					break;
				default:
					yield break;
			}
		}

		/// <summary>
		/// Returns at once if any particle system in the hierarchy, including this one, loops, so
		/// looping effects stay visible. Otherwise it polls IsAlive every frame and deactivates the
		/// object once the system and its children are done.
		/// </summary>
		IEnumerator invisibleParticleSystemIfDead( ParticleSystem particleSystem )
		{
			ParticleSystem[] particles = particleSystem.GetComponentsInChildren<ParticleSystem>();
			if ( particles.FirstOrDefault( e => e.loop == true ) != null ) yield break;
			
			while ( true ) {
				if ( !particleSystem.IsAlive() ) {
					particleSystem.gameObject.SetActive( false );
					break;
				} else {
					yield return null;
				}
			}
		}
		
		/// <summary>
		/// The renderer cases use GetComponentsInChildren without includeInactive, so they toggle
		/// only renderers on active objects.
		/// </summary>
		IEnumerator processGameobject( SubSequence sequence )
		{
			if ( sequence.gameobject == null ) yield break;
			
			switch ( sequence.gameobjectControl ) {
				case GameobjectControl.setActive_true:
					sequence.gameobject.SetActive( true );
					break;
				case GameobjectControl.setActive_false:
					sequence.gameobject.SetActive( false );
					break;
				case GameobjectControl.renderers_enable_true:
					UnityEngine.Renderer[] renderersTrue = sequence.gameobject.GetComponentsInChildren<UnityEngine.Renderer>();
					foreach ( var renderer in renderersTrue ) {
						renderer.enabled = true;
					}
					break;
				case GameobjectControl.renderers_enable_false:
					UnityEngine.Renderer[] renderersFalse = sequence.gameobject.GetComponentsInChildren<UnityEngine.Renderer>();
					foreach ( var renderer in renderersFalse ) {
						renderer.enabled = false;
					}
					break;
				default:
					yield break;
			}
		}
		/// <summary>
		/// Play shows the UI, then rewinds to 0 and plays forward only the tweeners whose
		/// tweenGroup matches, and disables the rest. Stop does nothing.
		/// </summary>
		IEnumerator processUI( SubSequence sequence )
		{
			if ( sequence.UI == null ) yield break;
			
			switch ( sequence.UIControl ) {
				case UIControl.Play:
					showUI( sequence );
					UITweener[] uitweeners = sequence.UI.gameObject.GetComponentsInChildren<UITweener>();
					foreach ( var uitweener in uitweeners ) {
						if ( uitweener.tweenGroup == sequence.tweenGroup ) {
							uitweener.enabled = true;
							uitweener.tweenFactor = 0;
							uitweener.PlayForward();
						}else{
							uitweener.enabled = false;
						}
					}
					break;
				case UIControl.Stop:
					break;
				case UIControl.setActive_true:
					showUI( sequence );
					break;
				case UIControl.setActive_false:
					sequence.UI.gameObject.SetActive( false );
					break;
				default:
					yield break;
			}
		}
		
		/// <summary>
		/// Only a UILabel gets the entry's message as text; other widget types ignore it.
		/// </summary>
		void showUI ( SubSequence sequence )
		{
			sequence.UI.gameObject.SetActive( true );
			//MultiUIのzの挙動がおかしいので強制的に0にする(webのUE演出で気付いた)
			Vector3 pos = sequence.UI.gameObject.transform.position;
			pos.z = 0.0f;
			sequence.UI.gameObject.transform.position = pos;
			if ( sequence.UI is UILabel ) {
				( sequence.UI as UILabel ).text = sequence.message;
			}
		}
		
		/// <summary>
		/// Finds the TextureCoroutine by material instance, so entries that target the same
		/// renderer and materialIndex share one. Both paths stop whatever blink or lip sync was
		/// running on that material.
		/// </summary>
		IEnumerator processTexture( SubSequence sequence )
		{
			if ( sequence.renderer == null || sequence.texture == null ) yield break;
			
			// An out-of-range materialIndex throws here.
			Material material = sequence.renderer.materials[sequence.materialIndex];
			var textureCoroutine = textureCoroutineList.Where( e => e.material == material ).FirstOrDefault();
			if ( textureCoroutine == null ) {
				textureCoroutine = new TextureCoroutine( sequence );
				textureCoroutineList.Add( textureCoroutine );
			}
			textureCoroutine.subsequence = sequence;
			
			if ( sequence.blink == true ) {
				// Starting a blink stops a blink or lip sync that is already running on this
				// material before its handle is replaced.
				if ( textureCoroutine.coroutine != null )
					StopCoroutine( textureCoroutine.coroutine );
				textureCoroutine.coroutine = StartCoroutine( textureCoroutine.blink() );
				yield break;
			} else {
				if ( textureCoroutine.coroutine != null )
					StopCoroutine( textureCoroutine.coroutine );
				
				// Without blinking, the texture is set once and stays until another entry changes
				// it.
				textureCoroutine.changeTexture();
			}
			
		}
		
		/// <summary>
		/// Switches to Flat mode so that the single ambientLight color is what lights the scene,
		/// and resets the intensity to 1.
		/// </summary>
		IEnumerator processAmbientlight( SubSequence sequence )
		{
			if( RenderSettings.ambientMode != AmbientMode.Flat )
			{
				RenderSettings.ambientMode = AmbientMode.Flat;
			}
			RenderSettings.ambientLight = sequence.lightColor;
			RenderSettings.ambientIntensity = 1.0f;		
			yield break;
		}
		
		/// <summary>
		/// Fades _Color along the gradient over the same duration that playSequence waits for this
		/// entry, so the next entry starts when the fade ends. For example, with a 2 s duration,
		/// 0.5 s in gives a ratio of 0.25. If time is 0 the loop never runs, and without a renderer
		/// it only waits.
		/// </summary>
		IEnumerator processMaterialColor( SubSequence sequence )
		{
			Material material = null;
			if ( sequence.renderer != null ) {
				material = sequence.renderer.materials[sequence.materialIndex];
			}
			float gradientTime = sequence.frameOrSec != 0 ? sequence.time : sequence.time / SequenceUtility.FPS;
			float startTime = Time.time;
			while ( Time.time < startTime + gradientTime ) {
				if ( material != null ) {
					float ratio = ( Time.time - startTime ) / gradientTime ;
					material.SetColor( "_Color", sequence.gradient.Evaluate( ratio ) );	
				}
				yield return null;
			}
		}
		
		/// <summary>
		/// The skip path asks the existing player to skip and leaves the stored coroutine handle as
		/// it is. The other path stops any blink or lip sync on the material and starts a new
		/// lipSync.
		/// </summary>
		IEnumerator processLipStnc( SubSequence sequence )
		{
			if ( sequence.renderer == null || sequence.lipSyncData == null ) yield break;
			
			Material material = sequence.renderer.materials[sequence.materialIndex];
			var textureCoroutine = textureCoroutineList.Where( e => e.material == material ).FirstOrDefault();
			if ( textureCoroutine == null ) {
				textureCoroutine = new TextureCoroutine( sequence );
				textureCoroutineList.Add( textureCoroutine );
			}
			textureCoroutine.subsequence = sequence;
			if ( sequence.skipLipSync == true ) {
				StartCoroutine( textureCoroutine.skipLipSync() );
			} else {
				if ( textureCoroutine.coroutine != null )
					StopCoroutine( textureCoroutine.coroutine );
				textureCoroutine.coroutine = StartCoroutine( textureCoroutine.lipSync() );
			}
			
		}

		void Start()
		{
		}

		/// <summary>
		/// Ties one material to the coroutine currently driving its texture and to the last entry
		/// that targeted it. Blink, changeTexture and lipSync all share this state.
		/// </summary>
		private class TextureCoroutine
		{
			Coroutine _coroutine;
			SubSequence _subsequence;
			Material _material;
			LipSyncDataPlayer player;
			/// <summary>
			/// Each open interval is drawn from 0.5 to 2.5 seconds (1.5 ± 1), and m_texture2 then
			/// shows for 0.05 seconds.
			/// </summary>
			static float BETWEEN_BLINK = 1.5f;
			static float EYE_CLOSE = 0.05f;
			
			public TextureCoroutine( SubSequence subsequence )
			{
				_subsequence = subsequence;
				_material = _subsequence.renderer.materials[_subsequence.materialIndex];
			}
			
			/// <summary>
			/// Reassigning the entry re-reads the material from the new renderer and index.
			/// </summary>
			public SubSequence subsequence
			{
				set {
					_subsequence = value;
					_material = _subsequence.renderer.materials[_subsequence.materialIndex];
				}
			}
			
			public Material material
			{
				get { return _material; }
			}
			
			public Coroutine coroutine
			{
				get { return _coroutine; }
				set { _coroutine = value; }
			}
			
			/// <summary>
			/// Loops until stopped, alternating texture and m_texture2. _subsequence is read on
			/// every pass, so a later assignment changes the textures of a blink that is already
			/// running.
			/// </summary>
			public IEnumerator blink()
			{
				while ( true )
				{
					_material.SetTexture( "_MainTex", _subsequence.texture );
					float randomBetween = UnityEngine.Random.Range( BETWEEN_BLINK - 1.0f, BETWEEN_BLINK + 1.0f) ;
					yield return new WaitForSeconds(  randomBetween );
					
					_material.SetTexture( "_MainTex", _subsequence.m_texture2 );
					yield return new WaitForSeconds( EYE_CLOSE );
				}
			}

			/// <summary>
			/// Plays the clip chosen by selectedLipSyncData from lipSyncDataList, updating with
			/// Time.time each frame until isPlay turns false. mouse is the entry's gameobject
			/// transform, or null when there is none.
			/// </summary>
			public IEnumerator lipSync()
			{
				LipSyncData data = _subsequence.lipSyncData.lipSyncDataList[_subsequence.selectedLipSyncData];
				Transform mouse = _subsequence.gameobject == null ? null : _subsequence.gameobject.transform;
				// The player is kept in a field so that skipLipSync can reach it.
				player = new LipSyncDataPlayer( data, mouse, _material );
				player.Start( Time.time );
				while ( player.isPlay ) {
					player.Update( Time.time );
					yield return null;
				}
			}			
			
			public IEnumerator skipLipSync()
			{
				if ( player != null ) {
					player.skip();
				}
                yield break;
			}
			
			public void changeTexture()
			{
				_material.SetTexture( "_MainTex", _subsequence.texture );
			}
		}
		
		/// <summary>
		/// Keeps a copy of an entry's cue settings, keyed by eventID.
		/// </summary>
		private class SoundEvent
		{
			public int id;
			public string cueSheet;
			public string cueName;
			public float volume;
			
			public SoundEvent( SubSequence subsequence )
			{
				id = subsequence.eventID;
				cueSheet = subsequence.cuesheet;
				cueName = subsequence.cuename;
				volume = subsequence.volume;
			}
		}
	}
}
