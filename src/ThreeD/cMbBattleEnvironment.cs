/*
 * Holds the battle scene's lighting state: a default global ambient written to RenderSettings, a
 * default and current field ambient pushed to the Action3D root, and a motion blur effect.
 * Assigning QuestEnvironment copies both ambient colours in and applies them at once. The Curve
 * methods store one controller per channel, and Update advances each stored controller every
 * frame, dropping it once it reports finished. The direct global and field Set calls clear that
 * channel's controller, so a fixed colour overrides a fade in progress.
 */
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.ThreeD
{
  //BattleEnvironment///////////////////////////////////////////////////////
  /*
  * 戦闘環境
  */
  public class cMbBattleEnvironment : aMb
  {
    private Samurai.App.Common.cQuestEnvironment m_QuestEnvironment;

    public Color m_DefaultAmbient = new Color(0.972549f, 0.9843137f, 0.93333334f);
    private cBattleEnvironmentControllerGlobalAmbient m_GlobalAmbient;

    public Samurai.App.Common.cQuestEnvironment QuestEnvironment
    {
      set
      {
        m_QuestEnvironment = value;
        // Both setters reset the live colours and cancel any running ambient curve on either
        // channel.
        this.SetDefaultAmbientColor(m_QuestEnvironment.AmbientColor);
        this.SetDefaultFieldAmbientColor(m_QuestEnvironment.BattleFieldAmbientColor);
      }

      get { return m_QuestEnvironment; }
    }

    public Color m_DefaultFieldAmbient = Color.white;
    public Color m_CurrentFieldAmbient = Color.white;
    private cBattleEnvironmentControllerGlobalAmbient m_FieldAmbient;

    private cBattleEnvironmentControllerMotionBlur    m_MotionBlur;

    private cMbBattlePoint m_BattlePoint;
    public cMbBattlePoint BattlePoint
    {
      get { return m_BattlePoint; }
      set { m_BattlePoint = value; }
    }

    /** 
    * 初期化
    */
    public void Initialize()
    {
      // Only the global ambient is applied here; the field ambient is left as it is.
      RenderSettings.ambientLight = this.m_DefaultAmbient;
    }

    public void  SetDefaultAmbientColor(Color col)
    {
      m_DefaultAmbient = col;
      this.ResetGlobalAmbientColor();
    }

    public void SetGlobalAmbientColor(Color col)
    {
      RenderSettings.ambientLight = col;
      // Clearing the controller stops Update from overwriting this colour on later frames.
      m_GlobalAmbient = null;
    }

    public void ResetGlobalAmbientColor()
    {
      this.SetGlobalAmbientColor(this.m_DefaultAmbient);
    }

    public void SetGlobalAmbientColorCurve(Color ambient, float time, AnimationCurve curve)
    {
      m_GlobalAmbient = new cBattleEnvironmentControllerGlobalAmbient(ambient, time, curve);
    }

    public void SetGlobalAmbientColorCurveDefault(float time, AnimationCurve curve)
    {
      m_GlobalAmbient = new cBattleEnvironmentControllerGlobalAmbient(m_DefaultAmbient, time, curve);
    }

    public void SetDefaultFieldAmbientColor(Color col)
    {
      m_DefaultFieldAmbient = col;
      this.ResetFieldAmbientColor();
    }

    public void SetFieldAmbientColor(Color col)
    {
      _SetFieldAmbientColor(col);
      m_FieldAmbient = null;
    }

    public void ResetFieldAmbientColor()
    {
      this.SetFieldAmbientColor(this.m_DefaultFieldAmbient);
    }

    public void SetFieldAmbientColorCurve(Color ambient, float time, AnimationCurve curve)
    {
      // The target is the default field ambient tinted component-wise by ambient, starting from
      // the last applied colour; for example, white times (0.5, 0.5, 0.5, 1) gives a half-bright
      // target.
      m_FieldAmbient = new cBattleEnvironmentControllerGlobalAmbient(m_DefaultFieldAmbient * ambient, m_CurrentFieldAmbient, time, curve, _SetFieldAmbientColor);
    }

    public void SetFieldAmbientColorCurveDefault(float time, AnimationCurve curve)
    {
      m_FieldAmbient = new cBattleEnvironmentControllerGlobalAmbient(m_DefaultFieldAmbient, m_CurrentFieldAmbient, time, curve, _SetFieldAmbientColor);
    }

    private void _SetFieldAmbientColor(Color col)
    {
      // The colour is recorded before the root lookup, so later curves start from it even when no
      // Action3D root exists.
      this.m_CurrentFieldAmbient = col;
      var root = cUtility.GetRoot(eLayer.Action3D, true);
      if (root != null)
      {
        var root3d = root.GetComponent<cMb3DRoot>();
        root3d.FieldAmbient = this.m_CurrentFieldAmbient;
        root3d.UpdateFieldAmbient();
      }
    }

    public void SetMotionBlurCurve(float time, AnimationCurve curve)
    {
      // The current m_BattlePoint reference is passed in, so assigning BattlePoint afterwards does
      // not retarget a blur that has already started.
      m_MotionBlur = new cBattleEnvironmentControllerMotionBlur(this.m_BattlePoint, time, curve);
    }

    public void Update()
    {
      // The three channels advance independently, and a finished controller is nulled so later
      // frames skip it.
      if (m_GlobalAmbient != null)
      {
        m_GlobalAmbient.Update();
        if (m_GlobalAmbient.isFinished())
        {
          m_GlobalAmbient = null;
        }
      }

      if (m_FieldAmbient != null)
      {
        m_FieldAmbient.Update();
        if (m_FieldAmbient.isFinished())
        {
          m_FieldAmbient = null;
        }
      }

      if (m_MotionBlur != null)
      {
        m_MotionBlur.Update();
        if (m_MotionBlur.isFinished())
        {
          m_MotionBlur = null;
        }
      }
    }
  }

}
