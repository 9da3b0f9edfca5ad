using System;
using UnityEngine;


namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        // this script chooses a random sound for the smoke effect, and sets it to play

        public AudioClip[] extinguishSounds;    // the sounds to play when the smoke is extinguished.


        private void Start()
        {
            // Integer Random.Range excludes the maximum, so the index stays from 0 to Length-1. An
            // empty array throws.
            GetComponent<AudioSource>().clip = extinguishSounds[UnityEngine.Random.Range(0, extinguishSounds.Length)];
            // Needs an AudioSource on this object, or this throws.
            GetComponent<AudioSource>().Play();
        }
    }
}
