/*
 * Drives a particle effect object. It holds inspector-set lists of particle, light and sound
 * containers, starts and stops their playback, rescales particles for the object's scale or the
 * screen aspect, and destroys the object after a set time. Initialize loads cue sheets and builds
 * the name pool that FixedUpdate later uses to fire each sound once its time has passed.
 * FixedUpdate also evaluates each light's curves against an internal clock, which PlayAll and
 * PlayLoopAll reset. Every live instance sits in a static list from Awake until OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.Sound;

namespace Samurai.App
{
    [AddComponentMenu("Samurai/Particle/Controller")]
    public class cMbParticleController : aMb, iInstantiateAfterParamaterCopy
    {
        /// <summary>
        /// Registry of live controllers: added in Awake, removed in OnDestroy.
        /// </summary>
        public static List<cMbParticleController> list = new List<cMbParticleController>();

        /// <summary>
        /// Shared base holding an index and a label; for sounds the label is the cue name looked up
        /// in FixedUpdate.
        /// </summary>
        [Serializable]
        public abstract class aContainer
        {
            [SerializeField]
            int m_Index;
            [SerializeField]
            string m_Label;

            public aContainer(int idx) { m_Index = idx; m_Label = string.Empty; }

            public int Index { get { return m_Index; } set { m_Index = value; } }

            public string Label { get { return m_Label; } set { m_Label = value; } }
        }

        /// <summary>
        /// Holds a ParticleSystem, a ParticleEmitter or both; each call acts on whichever is set.
        /// </summary>
        [Serializable]
        public class cContainer : aContainer
        {
            [SerializeField]
            ParticleSystem m_shuriken;
            [SerializeField]
            ParticleEmitter m_emitter;

            public cContainer(int index) : base(index)
            {
                m_shuriken = null;
                m_emitter = null;
            }

            public ParticleSystem shuriken { get { return m_shuriken; } set { m_shuriken = value; } }

            public ParticleEmitter emitter { get { return m_emitter; } set { m_emitter = value; } }

            public void StopLoop()
            {
                if (shuriken != null)
                {
                    shuriken.loop = false;
                }
                if (emitter != null)
                {
                    emitter.emit = false;
                }
            }

            /// <summary>
            /// One-shot play: loop is cleared after Play, so the system runs once, and the emitter
            /// gets a single Emit burst.
            /// </summary>
            public void Play()
            {
                if (shuriken != null)
                {
                    shuriken.Play();
                    shuriken.loop = false;
                }
                if (emitter != null)
                {
                    emitter.Emit();
                }
            }

            /// <summary>
            /// Loop is set before Play so the system loops from its first cycle.
            /// </summary>
            public void PlayLoop()
            {
                if (shuriken != null)
                {
                    this.shuriken.loop = true;
                    this.shuriken.Play();
                }
                if (emitter != null)
                {
                    emitter.Emit();
                }
            }
        }

        /// <summary>
        /// A light plus per-channel curves; each Control flag enables its curve in FixedUpdate, and
        /// BaseRange multiplies the range curve's output.
        /// </summary>
        [Serializable]
        public class cLightContainer : aContainer
        {
            [SerializeField]
            Light m_Light;
            [SerializeField]
            bool m_RangeControl;
            [SerializeField]
            bool m_ColorControlR;
            [SerializeField]
            bool m_ColorControlG;
            [SerializeField]
            bool m_ColorControlB;
            [SerializeField]
            bool m_IntensityControl;
            [SerializeField]
            float m_BaseRange;

            [SerializeField]
            AnimationCurve m_RangeCurve = new AnimationCurve();
            [SerializeField]
            AnimationCurve m_ColorCurveR = new AnimationCurve();
            [SerializeField]
            AnimationCurve m_ColorCurveG = new AnimationCurve();
            [SerializeField]
            AnimationCurve m_ColorCurveB = new AnimationCurve();
            [SerializeField]
            AnimationCurve m_IntensityCurve = new AnimationCurve();

            public cLightContainer(int index) : base(index)
            {
                m_Light = null;
            }

            public bool RangeControl { get { return m_RangeControl; } set { m_RangeControl = value; } }

            public AnimationCurve RangeCurve { get { return m_RangeCurve; } set { m_RangeCurve = value; } }

            public bool ColorControlR { get { return m_ColorControlR; } set { m_ColorControlR = value; } }

            public AnimationCurve ColorCurveR { get { return m_ColorCurveR; } set { m_ColorCurveR = value; } }

            public bool ColorControlG { get { return m_ColorControlG; } set { m_ColorControlG = value; } }

            public AnimationCurve ColorCurveG { get { return m_ColorCurveG; } set { m_ColorCurveG = value; } }

            public bool ColorControlB { get { return m_ColorControlB; } set { m_ColorControlB = value; } }

            public AnimationCurve ColorCurveB { get { return m_ColorCurveB; } set { m_ColorCurveB = value; } }

            public bool IntensityControl { get { return m_IntensityControl; } set { m_IntensityControl = value; } }

            public AnimationCurve IntensityCurve { get { return m_IntensityCurve; } set { m_IntensityCurve = value; } }

            public float BaseRange { get { return m_BaseRange; } set { m_BaseRange = value; } }

            public Light Light { get { return m_Light; } }

            /// <summary>
            /// Only assigning a different non-null light rebuilds BaseRange and all five curves
            /// from it; assigning the same light keeps any edited curves.
            /// </summary>
            public void SetLight(Light value, float max_time_count)
            {
                var tmp = m_Light;
                m_Light = value;

                if (m_Light != null && m_Light != tmp)
                {
                    m_BaseRange = m_Light.range;
                    this.ResetRangeCurve(max_time_count);
                    this.ResetColorCurveR(max_time_count);
                    this.ResetColorCurveG(max_time_count);
                    this.ResetColorCurveB(max_time_count);
                    this.ResetIntensityCurve(max_time_count);
                }
            }

            /// <summary>
            /// The range curve is a factor on BaseRange: it holds 1 for the first half, then falls
            /// to 0 at max_time_count.
            /// </summary>
            public void ResetRangeCurve(float max_time_count)
            {
                m_RangeCurve = CreateCurve(1f, 0f, max_time_count);
            }

            public void ResetColorCurveR(float max_time_count)
            {
                m_ColorCurveR = CreateCurve(m_Light.color.r, m_Light.color.r, max_time_count);
            }

            public void ResetColorCurveG(float max_time_count)
            {
                m_ColorCurveG = CreateCurve(m_Light.color.g, m_Light.color.g, max_time_count);
            }

            public void ResetColorCurveB(float max_time_count)
            {
                m_ColorCurveB = CreateCurve(m_Light.color.b, m_Light.color.b, max_time_count);
            }

            /// <summary>
            /// The intensity curve is seeded from the color's alpha, not from the light's
            /// intensity.
            /// </summary>
            public void ResetIntensityCurve(float max_time_count)
            {
                m_IntensityCurve = CreateCurve(m_Light.color.a, m_Light.color.a, max_time_count);
            }

            /// <summary>
            /// Three keys: first_value at time 0 and at half time, last_value at the end, e.g.
            /// max_time_count 3 gives keys at 0, 1.5 and 3.
            /// </summary>
            AnimationCurve CreateCurve(float first_value, float last_value, float max_time_count)
            {
                var curve = new AnimationCurve();
                curve.AddKey(new Keyframe(0f, first_value));
                curve.AddKey(new Keyframe(max_time_count / 2f, first_value));
                curve.AddKey(new Keyframe(max_time_count, last_value));
                return curve;
            }

            /// <summary>
            /// Rescales key times so the last key lands at value, keeping key values. With the last
            /// key at 3 and value 6, every time doubles (1.5 becomes 3). Empty curves and curves
            /// whose last key sits at time 0 are left alone.
            /// </summary>
            public void UpdateCurve(AnimationCurve curve, float value)
            {
                if (curve != null)
                {
                    if (curve.length == 0)
                    {
                        return;
                    }

                    var idx = curve.length - 1;
                    var last_time = curve[idx].time;
                    if (last_time == 0)
                    {
                        return;
                    }

                    // Shrinking moves keys first to last and stretching moves them last to first,
                    // so a moved key never passes a neighbour that hasn't moved yet and the
                    // indices stay in order.
                    if (last_time > value)
                    {
                        for (int i = 0; i < curve.length; i++)
                        {
                            curve.MoveKey(i, new Keyframe(curve[i].time * value / last_time, curve[i].value));
                        }
                    }
                    else
                    {
                        for (int i = curve.length - 1; i >= 0; i--)
                        {
                            curve.MoveKey(i, new Keyframe(curve[i].time * value / last_time, curve[i].value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A sound cue with a start time; Play is not serialized and marks the cue as already
        /// fired.
        /// </summary>
        [Serializable]
        public class cSoundContainer : aContainer
        {
            [SerializeField]
            float m_time;

            bool m_play;

            public cSoundContainer(int index) : base(index)
            {
                m_time = 0f;
            }

            public float Time { get { return m_time; } set { m_time = value; } }

            public bool Play { get { return m_play; } set { m_play = value; } }
        }

        /// <summary>
        /// Seconds of FixedUpdate time since creation, compared against each sound's Time; no play
        /// call resets it.
        /// </summary>
        float m_SoundTime = 0.0f;

        [SerializeField]
        List<cContainer> m_ParticleSystems = new List<cContainer>();

        [SerializeField]
        List<cLightContainer> m_Lights = new List<cLightContainer>();

        [SerializeField]
        List<cSoundContainer> m_Sounds = new List<cSoundContainer>();

        [SerializeField]
        bool m_ParentAttachRotation = true;
        [SerializeField]
        List<string> m_SoundQueSheetNames = new List<string>();
        Vector3 m_Offset = Vector3.zero;
        float m_Scale = 1.0f;
        /// <summary>
        /// Maps cue labels to sheet names; filled by Initialize, or shared from the base component
        /// on reattach.
        /// </summary>
        Dictionary<string, string> m_SpeedingNamePool = new Dictionary<string, string>();

        public float Scale { get { return m_Scale; } set { m_Scale = value; } }

        public Vector3 Offset { get { return m_Offset; } set { m_Offset = value; } }

        /// <summary>
        /// Takes m_Scale from the world transform applied to a unit vector, then multiplies start
        /// size, speed and gravity of every particle system in the hierarchy, and each light's
        /// BaseRange, by it. A second call compounds the scale.
        /// </summary>
        public void SetScale()
        {
            var vec = transform.localToWorldMatrix.MultiplyVector(Vector3.one);
            var scale = CSVector.arithmeticMean(vec);
            m_Scale = scale;

            cUtility.GameObjectRecursiveProcessFromParent(
                this.gameObject,
                o =>
                {
                    if (o.GetComponent<ParticleSystem>() != null)
                    {
                        var particle = o.GetComponent<ParticleSystem>();
                        particle.startSize *= m_Scale;
                        particle.startSpeed *= m_Scale;
                        particle.gravityModifier *= m_Scale;
                    }
                });

            foreach (var light in m_Lights)
            {
                light.BaseRange *= m_Scale;
            }
        }

        /// <summary>
        /// In portrait the scale is the current aspect over the 640x1136 design aspect.
        /// </summary>
        public void SetScaleForScreenAspect()
        {
            var managerList = cResourceManager.ManagerList;
            if (managerList == null || managerList.Count == 0)
            {
                Debug.LogException(new Exception("Manager Objecct Not found!"));
                return;
            }
            if (managerList[0].DisplayMode == eDisplayMode.Portrait)
            {
                var defaultWidth = 640.0f;
                var defaultHeight = 1136.0f;
                var designedAspect = defaultWidth / defaultHeight;
                var currentAspect = (float)Screen.width / (float)Screen.height;
                // E.g. a 750x1334 screen gives 0.5622 / 0.5634, about 0.998.
                this.m_Scale = currentAspect / designedAspect;
            }
            else
            {
                var defaultHeight = 1136.0f;
                var defaultWidth = 640.0f;
                // Landscape uses the current aspect times the design aspect, e.g. 1334x750 gives
                // 1.7787 * 0.5634, about 1.002.
                this.m_Scale = Screen.width * defaultWidth / (Screen.height * defaultHeight);
            }

            cUtility.GameObjectRecursiveProcessFromParent(
                this.gameObject,
                o =>
                {
                    if (o.GetComponent<ParticleSystem>() != null)
                    {
                        var particle = o.GetComponent<ParticleSystem>();
                        particle.startSize *= this.m_Scale;
                        particle.startSpeed *= this.m_Scale;
                        particle.gravityModifier *= this.m_Scale;
                    }

                    // The root keeps its position; children get x and y scaled, with z untouched.
                    if (o != this.gameObject)
                    {
                        var position = o.transform.localPosition;
                        o.transform.localPosition = new Vector3(position.x * this.m_Scale, position.y * this.m_Scale, position.z);
                    }
                });

            foreach (var light in m_Lights)
            {
                light.BaseRange *= m_Scale;
            }
        }

        /// <summary>
        /// Lifetime in seconds; 0 means no auto-destroy, and the lights then hold at half their
        /// span.
        /// </summary>
        [SerializeField]
        float m_DestroyTimeCount = 0.0f;

        [SerializeField]
        float m_LightTimeSpan = 3.0f;

        /// <summary>
        /// Clock for the light curves, reset to 0 by PlayAll and PlayLoopAll.
        /// </summary>
        float m_LightsTime;

        /// <summary>
        /// Set by StopLoopAll and SetDestroyTimeCount, which lets the light clock run past the hold
        /// point.
        /// </summary>
        protected bool m_StopLoop;

        public float DestroyTimeCount
        {
            get { return m_DestroyTimeCount; }
            // Stretches every light's curves so their last key lands at the new time, only for a
            // positive, changed value; the field is stored in every case.
            set
            {
                if (value > 0f && value != m_DestroyTimeCount)
                {
                    foreach (var container in m_Lights)
                    {
                        if (container.Light != null)
                        {
                            container.UpdateCurve(container.RangeCurve, value);
                            container.UpdateCurve(container.ColorCurveR, value);
                            container.UpdateCurve(container.ColorCurveG, value);
                            container.UpdateCurve(container.ColorCurveB, value);
                            container.UpdateCurve(container.IntensityCurve, value);
                        }
                    }
                }
                m_DestroyTimeCount = value;
            }
        }

        public float LightTimeSpan
        {
            get { return m_LightTimeSpan; }
            // Rescales the same curves as DestroyTimeCount, so whichever setter ran last decides
            // the curve length.
            set
            {
                if (value > 0f && value != m_LightTimeSpan)
                {
                    foreach (var container in m_Lights)
                    {
                        if (container.Light != null)
                        {
                            container.UpdateCurve(container.RangeCurve, value);
                            container.UpdateCurve(container.ColorCurveR, value);
                            container.UpdateCurve(container.ColorCurveG, value);
                            container.UpdateCurve(container.ColorCurveB, value);
                            container.UpdateCurve(container.IntensityCurve, value);
                        }
                    }
                }
                m_LightTimeSpan = value;
            }
        }

        public List<cContainer> ParticleSystems { get { return m_ParticleSystems; } }

        public List<cLightContainer> Lights { get { return m_Lights; } }

        public List<cSoundContainer> Sounds { get { return m_Sounds; } }

        public List<string> SoundQueSheetNames { get { return m_SoundQueSheetNames; } set { m_SoundQueSheetNames = value; } }

        public bool ParentAttachRotation { get { return m_ParentAttachRotation; } set { m_ParentAttachRotation = value; } }

        public override void Awake()
        {
            base.Awake();

            list.Add(this);
        }

        /// <summary>
        /// Copies only the name pool reference, so both instances share one dictionary.
        /// </summary>
        public void ReattachFromBaseComponent(iInstantiateAfterParamaterCopy baseComponent)
        {
            var controller = baseComponent as cMbParticleController;
            m_SpeedingNamePool = controller.m_SpeedingNamePool;
        }

        /// <summary>
        /// Coroutine: loads each cue sheet in turn, then builds the name pool; the callback runs
        /// even when there are no sheets.
        /// </summary>
        public IEnumerator Initialize(aMb mb, Action callback = null)
        {
            if (callback == null)
            {
                callback = () => { };
            }

            if (SoundQueSheetNames.Count > 0)
            {
                foreach (var name in SoundQueSheetNames)
                {
                    yield return cSoundManager.GetInstance().LoadCueSheet(name, false);
                }
                yield return cSoundManager.generateSpeedingNamePool(SoundQueSheetNames, x => this.m_SpeedingNamePool = x);
            }
            callback();
        }

        /// <summary>
        /// Releases the sheets Initialize loaded; does nothing once the sound manager is gone.
        /// </summary>
        public void Uninitialize()
        {
            if (cSoundManager.GetInstance() == null)
            {
                return;
            }

            if (SoundQueSheetNames.Count > 0)
            {
                foreach (var name in SoundQueSheetNames)
                {
                    cSoundManager.GetInstance().ReleaseCueSheetImmediate(name);
                }
            }
        }

        public void Start()
        {
            var rm = cResourceManager.GetInstance();
            // Auto-destroy is scheduled only outside editor mode and only for a positive time.
            if (rm != null && !rm.editorMode)
            {
                if (m_DestroyTimeCount > 0.0f)
                {
                    Destroy(this.gameObject, m_DestroyTimeCount);
                }
            }
        }

        public void Update()
        {

        }

        /// <summary>
        /// Fires due sounds, advances the sound clock, then drives the lights from their curves and
        /// advances the light clock.
        /// </summary>
        public virtual void FixedUpdate()
        {
            if (m_Sounds.Count > 0)
            {
                foreach (var container in m_Sounds)
                {
                    if (container.Play)
                    {
                        continue;
                    }
                    // A cue is due once the sound clock reaches its Time, e.g. Time 0.5 fires on
                    // the first step where the clock is at least 0.5.
                    if (container.Time > m_SoundTime)
                    {
                        continue;
                    }

                    // The pooled sheet name is used when present; otherwise each listed sheet is
                    // probed with HasCue and the first match plays.
                    if (m_SpeedingNamePool.ContainsKey(container.Label))
                    {
                        cSoundManager.GetInstance().PlaySE(m_SpeedingNamePool[container.Label], container.Label, false, string.Empty, string.Empty);
                        container.Play = true;
                    }
                    else
                    {
                        foreach (var sheetName in SoundQueSheetNames)
                        {
                            if (cSoundManager.GetInstance().HasCue(sheetName, container.Label))
                            {
                                cSoundManager.GetInstance().PlaySE(sheetName, container.Label, false, string.Empty, string.Empty);
                                container.Play = true;
                                Debug.LogInfo("low speed play SE for particle. " + container.Label);
                                break;
                            }
                        }
                    }
                }
            }
            // The clock advances after the check, so a cue with Time 0 fires on the first step.
            m_SoundTime += Time.fixedDeltaTime;

            if (m_Lights.Count > 0)
            {
                foreach (var container in m_Lights)
                {
                    if (container.RangeControl)
                    {
                        container.Light.range = container.BaseRange * container.RangeCurve.Evaluate(m_LightsTime);
                    }
                    if (container.ColorControlR || container.ColorControlG || container.ColorControlB)
                    {
                        // Starts from the current color, so channels without control, and alpha,
                        // keep their values.
                        var tmpR = container.Light.color;

                        if (container.ColorControlR)
                        {
                            tmpR.r = container.ColorCurveR.Evaluate(m_LightsTime);
                        }
                        if (container.ColorControlG)
                        {
                            tmpR.g = container.ColorCurveG.Evaluate(m_LightsTime);
                        }
                        if (container.ColorControlB)
                        {
                            tmpR.b = container.ColorCurveB.Evaluate(m_LightsTime);
                        }

                        container.Light.color = tmpR;
                    }
                    if (container.IntensityControl)
                    {
                        container.Light.intensity = container.IntensityCurve.Evaluate(m_LightsTime);
                    }
                }

                // With no destroy time and looping still on, the clock stops at half the span,
                // holding the curves at their middle key; e.g. span 3 holds at 1.5, where the
                // range factor is still 1.
                if (DestroyTimeCount == 0.0f && !m_StopLoop)
                {
                    if (m_LightsTime >= LightTimeSpan / 2.0f)
                    {
                        m_LightsTime = LightTimeSpan / 2.0f;
                    }
                    else
                    {
                        m_LightsTime += Time.fixedDeltaTime;
                    }
                }
                else
                {
                    // Otherwise the clock keeps running, so the curves play out their second half
                    // toward their last keys.
                    m_LightsTime += Time.fixedDeltaTime;
                }
            }
        }

        /// <summary>
        /// Detaches from the parent actor's reserved list before leaving the registry.
        /// </summary>
        public override void OnDestroy()
        {
            if (null != m_parentActor)
            {
                m_parentActor.RemoveReservedParticle(this);
            }

            list.Remove(this);

            base.OnDestroy();
        }

        /// <summary>
        /// The light clock and loop flag are reset inside the loop, so with no particle containers
        /// they stay unchanged.
        /// </summary>
        public void PlayAll()
        {
            foreach (var container in m_ParticleSystems)
            {
                container.Play();
                m_LightsTime = 0.0f;
                m_StopLoop = false;
            }
        }

        public void PlayLoopAll()
        {
            foreach (var container in m_ParticleSystems)
            {
                container.PlayLoop();
                m_LightsTime = 0.0f;
                m_StopLoop = false;
            }
        }

        /// <summary>
        /// Marks the loop stopped so the lights finish their curves; with an empty list the flag
        /// stays as it was.
        /// </summary>
        public void StopLoopAll()
        {
            foreach (var container in m_ParticleSystems)
            {
                container.StopLoop();
                m_StopLoop = true;
            }
        }

        /// <summary>
        /// Stops every particle system in the hierarchy, clears playOnAwake and disables animators;
        /// PlayOnAwakeAll reverses each step.
        /// </summary>
        public void StopPlayOnAwakeAll()
        {
            var go = this.gameObject;
            cUtility.GameObjectRecursiveProcessFromParent(
            go,
            o =>
            {
                if (o.GetComponent<ParticleSystem>() != null)
                {
                    o.GetComponent<ParticleSystem>().Stop();
                    o.GetComponent<ParticleSystem>().playOnAwake = false;
                }

                var animator = o.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = false;
                }
            });
        }

        public void PlayOnAwakeAll()
        {
            var go = this.gameObject;
            cUtility.GameObjectRecursiveProcessFromParent(
            go,
            o =>
            {
                if (o.GetComponent<ParticleSystem>() != null)
                {
                    o.GetComponent<ParticleSystem>().Play();
                    o.GetComponent<ParticleSystem>().playOnAwake = true;
                }

                var animator = o.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.enabled = true;
                }
            });
        }

        /// <summary>
        /// Schedules destruction even in editor mode, unlike Start, and releases the light hold;
        /// the field is set directly, so the curves are not retimed.
        /// </summary>
        public void SetDestroyTimeCount(float timecount)
        {
            m_DestroyTimeCount = timecount;
            Destroy(this.gameObject, m_DestroyTimeCount);
            m_StopLoop = true;
        }

        /// <summary>
        /// Expects every light container to have a Light assigned.
        /// </summary>
        public void LightOnAll()
        {
            foreach (var container in m_Lights)
            {
                container.Light.enabled = true;
            }
        }

        public void LightOffAll()
        {
            foreach (var container in m_Lights)
            {
                container.Light.enabled = false;
            }
        }

        aMbActorController m_parentActor = null;
        public void SetParentActor(aMbActorController actor)
        {
            m_parentActor = actor;
        }

        /// <summary>
        /// The same per-particle scaling the SetScale lambdas apply.
        /// </summary>
        void SetScaleToParticle(GameObject o)
        {
            if (o.GetComponent<ParticleSystem>() != null)
            {
                var particle = o.GetComponent<ParticleSystem>();
                particle.startSize *= m_Scale;
                particle.startSpeed *= m_Scale;
                particle.gravityModifier *= m_Scale;
            }
        }
    }
}
