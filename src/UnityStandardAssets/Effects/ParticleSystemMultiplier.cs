/*
 * At start, scales the start size and speed of each particle system on this object and its
 * children by multiplier, and their lifetime by the midpoint of multiplier and 1, then restarts
 * each one.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;


        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem system in systems)
            {
                // MainModule and MinMaxCurve are structs, so each curve is copied, changed and
                // assigned back.
                ParticleSystem.MainModule mainModule = system.main;
                ParticleSystem.MinMaxCurve curve = mainModule.startSize;
                curve.curveMultiplier = multiplier;
                mainModule.startSize = curve;
                curve = mainModule.startSpeed;
                curve.curveMultiplier = multiplier;
                mainModule.startSpeed = curve;
                curve = mainModule.startLifetime;
                // Lerp(multiplier, 1, 0.5) is the midpoint: a multiplier of 3 gives 2, so lifetime
                // changes less than size or speed.
                curve.curveMultiplier = Mathf.Lerp(multiplier, 1, 0.5f);
                mainModule.startLifetime = curve;
                // Clear removes existing particles before Play restarts emission with the new
                // values.
                system.Clear();
                system.Play();
            }
        }
    }
}
