/*
 * Sets a wanted level on policemen in response to two events, which it registers and subscribes to
 * in Start. A killed NPC affects one policeman: the current one, or else the first in
 * policemanList, which then becomes current. A killed policeman affects every listed policeman.
 * Both handlers set the level to 1 and ignore their arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class PublicSecurityManager : MonoSingleton<PublicSecurityManager> {
        private int wantedClass;
        private Policeman currOutPoliceman;

        [HideInInspector]
        public List<Policeman> policemanList = new List<Policeman>();

        void Start() {
            wantedClass = 0;
            MonoSingleton<EventManager>.Instance.AddEvent("KillNPC");
            MonoSingleton<EventManager>.Instance.AddEvent("KillOutPoliceman");
            MonoSingleton<EventManager>.Instance.AddEventListener("KillNPC", ReactToKillNPC);
            MonoSingleton<EventManager>.Instance.AddEventListener("KillOutPoliceman", ReactToKillPoliceman);
        }

        public void ReactToKillNPC(Hashtable args) {
            wantedClass = 1;

            if (currOutPoliceman != null) {
                currOutPoliceman.SetWantedClass(wantedClass);
            } else {
                if (policemanList.Count > 0) {
                    currOutPoliceman = policemanList[0];
                    currOutPoliceman.SetWantedClass(wantedClass);
                }
            }
        }

        public void ReactToKillPoliceman(Hashtable args) {
            wantedClass = 1;

            foreach (Policeman policeman in policemanList) {
                policeman.SetWantedClass(wantedClass);
            }
        }
    }
}
