/*
 * Runs the castle screen as a loop between a top screen and an entry screen, both held in separate
 * controllers passed in through CreateParam. Create must run before Execute: it stores the bundle,
 * runs the map, common, top and entry creation coroutines side by side until they finish, then
 * puts the effect objects on the UI layer. Execute shows the map and common UI, fades in, and
 * alternates top and entry until one of them reports a scene name, which it copies to NextScene
 * before hiding, fading out and releasing the top screen.
 */
namespace Samurai.App.Tower
{
  using Common;
  using UnityEngine;

  /// <summary>
  /// 忍！街用居城UI.
  /// </summary>
  public class cPrefabControllerTowerUITowerMain : aPrefabController
  {
    private enum State
    {
      None,
      Top,
      Entry,
    }

    /// <summary>
    /// Shared bundle: the top and entry controllers receive it in their own Create calls, so they
    /// can reach every other part and the delegates below.
    /// </summary>
    public class CreateParam
    {
      public cPrefabControllerTowerUITowerMain main;
      public cPrefabControllerTowerUITowerMap map;
      public cPrefabControllerTowerUITowerCommon common;
      public cPrefabControllerTowerUITowerTop top;
      public cPrefabControllerTowerUITowerEntry entry;

      public System.Action<bool> setCamera;
      public System.Func<bool> checkChangeKunoichiFunc;
      public System.Func<bool,bool,System.Collections.IEnumerator> changeKunoichiFunc;

      public System.Func<float,System.Collections.IEnumerator> fadeKunoichiActor;

      public void SetActive(bool enable)
      {
        main.SetEffectActive(enable);
        map.SetSafeActive(enable);
        common.SetSafeActive(enable);
        top.SetSafeActive(enable);
        entry.SetSafeActive(enable);
      }

      /// <summary>
      /// The entry screen is shown only after the actor fade to 1 has finished; HideItems runs the
      /// same steps toward hidden.
      /// </summary>
      public System.Collections.IEnumerator ShowItems()
      {
        common.ShowStaminaGauge(true);
        common.ShowTitle(true);
        yield return fadeKunoichiActor(1f);
        entry.Show(0f);
      }

      public System.Collections.IEnumerator HideItems()
      {
        common.ShowStaminaGauge(false);
        common.ShowTitle(false);
        yield return fadeKunoichiActor(0f);
        entry.Hide(0f);
      }
    }

    private CreateParam m_Param = null;
    
    private GameObject m_EffectBase = null;

    private State m_State = State.None;
    private State m_StateNext = State.None;

    public cPrefabControllerTowerUITowerMain(aSceneController parentScene) : base(parentScene)
    {
      NextScene = string.Empty;
    }

    public string NextScene { get; private set; }

    /// <summary>
    /// Stays false until Execute has started a screen, since the state starts at None.
    /// </summary>
    public bool LastStateIsTop
    {
      get
      {
        return m_State == State.Top;
      }
    }

    public override void Awake()
    {
      // Find controllers.
      Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
      this.m_EffectBase = indexer.getGameObject("EffectBase");

      ShowInit();
    }

    public override void Update()
    {
    }

    public override void Start()
    {
      InitializeEnd();
    }

    public System.Collections.IEnumerator Create(CreateParam param, UnityEngine.Object mapItem)
    {
      m_Param = param;

      System.Collections.ArrayList corList = new System.Collections.ArrayList();
      cCoroutine.Pool(m_Param.map.Create(mapItem),corList);
      cCoroutine.Pool(m_Param.common.Create(),corList);
      cCoroutine.Pool(m_Param.top.Create(m_Param),corList);
      cCoroutine.Pool(m_Param.entry.Create(m_Param),corList);

      // Advances all pooled creation coroutines together, yielding a frame between passes, until
      // cCoroutine.Run returns false.
      while(cCoroutine.Run(corList,50))
      {
        yield return null;
      }
      cUtility.ChangeLayerWishChildren(m_EffectBase, eLayer.UI);
    }

    public System.Collections.IEnumerator Execute(bool entry)
    {
      // Picks the first screen; each pass of the loop below copies m_StateNext into m_State before
      // running it.
      m_StateNext = entry ? State.Entry : State.Top;
      Show();
      m_Param.map.IsMoveSe = false;
      m_Param.map.Show(0f);
      m_Param.map.UpdateMarkerPosition();
      m_Param.common.Show(0f);
      GenericUI.SetFadeDefaultProperty();
      GenericUI.FadeIn(0f);

      // NextScene is empty from the constructor, so the loop runs at least once and leaves only
      // through a break. Example: Execute(false) runs top; top ends with an empty NextScene, so
      // entry runs next; entry ends with a scene name, which is copied and ends the loop.
      while(string.IsNullOrEmpty(NextScene))
      {
        m_State = m_StateNext;

        if(m_State == State.Top)
        {
          yield return m_Param.top.Execute();

          if(string.IsNullOrEmpty(m_Param.top.NextScene))
          {
            m_StateNext = State.Entry;
          }
          else
          {
            NextScene = m_Param.top.NextScene;
            break;
          }
        }
        else if(m_State == State.Entry)
        {
          yield return m_Param.entry.Execute();

          if(string.IsNullOrEmpty(m_Param.entry.NextScene))
          {
            m_StateNext = State.Top;
          }
          else
          {
            NextScene = m_Param.entry.NextScene;
            break;
          }
        }

        // One frame passes before the other screen starts.
        yield return null;
      }

      m_Param.common.Hide(0f);
      Hide();
      GenericUI.SetFadeDefaultProperty();
      GenericUI.FadeOut(0f);
      // The top screen is released only after the fade-out has fully finished.
      while(GenericUI.IsFadePlaying)
      {
        yield return null;
      }
      yield return m_Param.top.Release();
    }

    public void SetEffectActive(bool enable)
    {
      CSTransform.SetSafeActive(m_EffectBase, enable);
    }
  }
}
