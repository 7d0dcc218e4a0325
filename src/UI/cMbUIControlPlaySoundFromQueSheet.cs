/*
 * Turns the inspector's cue-sheet and cue enums into name strings in Awake and clears any
 * UIPlaySound clip. In play mode it then starts a coroutine that waits for the sound manager and
 * loads the cue sheet. m_Initialize becomes true only after that load completes, and OnDestroy
 * releases the sheet only in that case, so a release is matched to a finished load.
 */
using UnityEngine;
using System.Collections;
using Samurai.App;
using Samurai.Sound;

namespace Samurai.UI
{
  [AddComponentMenu("Samurai/UIControl/Sound From QueSheet")]
  [ExecuteInEditMode]
  public class cMbUIControlPlaySoundFromQueSheet : aMbUIControl
  {
    [SerializeField]
    private cSoundEffectReference.eCueSheetName m_CueSheetName;
    [SerializeField]
    private cSoundEffectReference.eCueName m_CueName;

    public string QueSheetName { get; set; }
    public string QueName { get; set; }

    private bool m_Initialize = false;

    public override void Awake()
    {
      QueSheetName = cSoundEffectReference.GetCueSheetName(m_CueSheetName);
      QueName = cSoundEffectReference.GetCueName(m_CueName);

      UIPlaySound us = GetComponent<UIPlaySound>();
      if (us != null)
      {
        us.audioClip = null;
      }

      if (Application.isPlaying)
      {
        StartCoroutine(Load());
      }
    }

    private IEnumerator Load()
    {
      cSoundManager mng;
      // Polls once per frame until the manager exists; it always yields at least one frame, even
      // when the manager is already there.
      do
      {
        mng = cSoundManager.GetInstance();
        yield return null;
      }while(mng == null);
      
      // Waits for the whole load coroutine before marking the sheet as loaded.
      yield return cGameManager.StartCoroutine( mng.LoadCueSheet(QueSheetName, false) );
      m_Initialize = true;
    }

    public override void OnDestroy()
    {
      base.OnDestroy();
      if (m_Initialize)
      {
        var mng = cSoundManager.GetInstance();
        // The manager may already be gone during teardown, in which case nothing is released.
        if (mng == null)
        {
          return;
        }

        mng.ReleaseCueSheet(QueSheetName);
      }
    }
  }
}
