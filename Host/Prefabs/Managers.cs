// The game's persistent managers: the canvas prefab (persistent through DontDestroyOnLoad) holds them
// under its child "Managers", so they live through every scene as the canvas does. The managers of a
// level (MapManagement, ObjectManager...) belong to Main_Scene instead.
using System.Collections.Generic;
using System.Linq;
using Multiverse.LORLEDOR;
using UnityEngine;

namespace Host {
    public static class Managers {
        /// <summary>Creates the "Managers" object under the given parent, with each manager's serialized fields.</summary>
        public static GameObject Create(Transform parent) {
            GameObject managers = Build.Object("Managers", parent);
            Transform t = managers.transform;
            Build.Object<EventManager>("EventManager", t);
            Build.Object<TimeManager>("TimeManager", t);
            Build.Object<Common>("Common", t);
            Build.Object<SettlementManager>("SettlementManager", t);
            AudioManager audio = Build.Object<AudioManager>("AudioManager", t);
            audio.m_audioSource = audio.gameObject.AddComponent<AudioSource>();
            // The clips of the menus' jobs: lobby music, level music, the player's hurt and death.
            Build.Dict(audio.AudioClipDictionary, new[] { "PickCharacterBgm", "Main_BGM", "Dead", "Hurt1" }
                .Select(n => new KeyValuePair<string, AudioClip>(n, new AudioClip(n))));
            Build.Object<TaskManager>("TaskManager", t);
            Build.Object<DialogueManager>("DialogueManager", t);
            Build.Object<DropManager>("DropManager", t);
            Build.Object<FXManager>("FXManager", t);
            Build.Object<EffectManager>("EffectManager", t);
            Build.Object<SpriteManager>("SpriteManager", t);
            Build.Object<WeaponManager>("WeaponManager", t);
            Build.Object<ActionManager>("ActionManager", t);
            Build.Object<ReactManager>("ReactManager", t);
            Build.Object<BuffSystem>("BuffSystem", t);
            Build.Object<MessageManager>("MessageManager", t);
            Build.Object<Data>("Data", t);
            Build.Object<Ez.Pooly.Pooly>("Pooly", t);
            return managers;
        }
    }
}
