// Small working replacement for the EZCameraShake package (see README.md), written from its three
// callers in src/: ShakeByDistance, ShakeOnKeyPress and ShakeOnTrigger. It moves the camera that
// carries it by the sum of its live shake instances.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        Vector3 restPosition;

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            restPosition = transform.localPosition;
        }

        /// <summary>
        /// Sets the camera at its rest position plus the offsets of the live instances, and drops an
        /// instance that has faded out with DeleteOnInactive set.
        /// </summary>
        void Update()
        {
            Vector3 offset = Vector3.zero;
            foreach (CameraShakeInstance shake in shakes.ToArray())
            {
                offset += shake.Advance(Time.deltaTime);
                if (shake.DeleteOnInactive && shake.FadedOut)
                    shakes.Remove(shake);
            }
            transform.localPosition = restPosition + offset;
        }

        /// <summary>
        /// A sustained shake that fades in over fadeInTime (0: at once).
        /// </summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            var shake = new CameraShakeInstance(this, magnitude, roughness);
            shake.StartFadeIn(fadeInTime);
            return shake;
        }

        /// <summary>
        /// A shake that fades in, then out over fadeOutTime, and is dropped afterwards.
        /// </summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            CameraShakeInstance shake = StartShake(magnitude, roughness, fadeInTime);
            shake.DeleteOnInactive = true;
            shake.fadeOutAfterFadeIn = fadeOutTime;
            return shake;
        }

        internal void Keep(CameraShakeInstance shake)
        {
            if (!shakes.Contains(shake))
                shakes.Add(shake);
        }
    }

    public class CameraShakeInstance
    {
        public float ScaleMagnitude = 1f;
        public bool DeleteOnInactive;

        internal float fadeOutAfterFadeIn = -1;
        readonly CameraShaker shaker;
        readonly float magnitude;
        readonly float roughness;
        readonly float seed;
        float fade;
        float fadeRate;
        float noiseTime;

        internal CameraShakeInstance(CameraShaker shaker, float magnitude, float roughness)
        {
            this.shaker = shaker;
            this.magnitude = magnitude;
            this.roughness = roughness;
            seed = UnityEngine.Random.Range(0, 1000);
        }

        internal bool FadedOut => fade <= 0 && fadeRate <= 0;

        /// <summary>
        /// Fades in over fadeInTime (0: at once); also puts the instance back where its shaker had
        /// dropped it.
        /// </summary>
        public void StartFadeIn(float fadeInTime)
        {
            fadeRate = fadeInTime > 0 ? 1 / fadeInTime : 0;
            if (fadeInTime <= 0)
                fade = 1;
            shaker.Keep(this);
        }

        /// <summary>
        /// Fades out over fadeOutTime (0: at once).
        /// </summary>
        public void StartFadeOut(float fadeOutTime)
        {
            fadeRate = fadeOutTime > 0 ? -1 / fadeOutTime : 0;
            if (fadeOutTime <= 0)
                fade = 0;
        }

        /// <summary>
        /// Smooth noise, its rate following roughness, times magnitude, fade level and
        /// ScaleMagnitude.
        /// </summary>
        internal Vector3 Advance(float deltaTime)
        {
            fade = Math.Clamp(fade + fadeRate * deltaTime, 0, 1);
            if (fade >= 1 && fadeOutAfterFadeIn >= 0)
            {
                StartFadeOut(fadeOutAfterFadeIn);
                fadeOutAfterFadeIn = -1;
            }
            noiseTime += deltaTime * roughness;
            return new Vector3(Noise(0), Noise(1), Noise(2)) * (magnitude * fade * ScaleMagnitude);
        }

        float Noise(int axis)
        {
            float t = noiseTime + seed + axis * 17.3f;
            return (MathF.Sin(t) + MathF.Sin(t * 2.3f + 1.7f)) / 2;
        }
    }
}
