/*
 * Keeps a map from string event keys to lists of listener delegates and calls them when an event
 * is dispatched. A key must be registered with AddEvent before listeners can be added or the event
 * dispatched; otherwise an error is logged. Removals wanted while a dispatch is running can be
 * queued in m_removeListener and applied later with RemoveListenerDuringDispatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    public class EventManager : MonoSingleton<EventManager>
    {
        /// <summary>
        /// An Event Map use Dictionary to Dispatch Event 
        /// </summary>
        public Dictionary<string, List<EventListenerDelegate>> m_listenerDictionary;

        /// <summary>
        /// Remove List during Dispatch
        /// </summary>
        public Dictionary<string, EventListenerDelegate> m_removeListener = new Dictionary<string, EventListenerDelegate>();

        void Awake()
        {
        }

        /// <summary>
        /// Add Event 
        /// </summary>
        /// <param name="_eventKey">Event Key,use Enum</param>
        public void AddEvent(string _eventKey)
        {
            // The map is created lazily here, so AddEvent has to be the first call; the other
            // methods read it without a null check, except RemoveEventListener.
            if (m_listenerDictionary == null)
            {
                m_listenerDictionary = new Dictionary<string, List<EventListenerDelegate>>();
            }

            // Registering a key twice is a no-op and keeps its existing listeners.
            if (m_listenerDictionary.ContainsKey(_eventKey))
            {
                return;
            }

            //创建一个事件Key的Event_Listener_List容器
            List<EventListenerDelegate> listenerDelegateList = new List<EventListenerDelegate>();
            m_listenerDictionary.Add(_eventKey, listenerDelegateList);
        }

        public void AddEventListener(string _eventKey, EventListenerDelegate _eventHandle)
        {
            // A listener for an unregistered key is dropped after logging.
            if (m_listenerDictionary.ContainsKey(_eventKey))
            {
                m_listenerDictionary[_eventKey].Add(_eventHandle);
            }
            else
            {
                Debug.LogError("_eventKey has not in the dic = " + _eventKey);
            }
        }

        public void RemoveEventListener(string _eventKey, EventListenerDelegate _eventHandle)
        {
            if (m_listenerDictionary == null)
            {
                return;
            }

            if (m_listenerDictionary.ContainsKey(_eventKey))
            {
                m_listenerDictionary[_eventKey].Remove(_eventHandle);
            }
        }

        public void DispatchEvent(string _eventType, Hashtable _args)
        {
            if (m_listenerDictionary.ContainsKey(_eventType))
            {
                List<EventListenerDelegate> listener = m_listenerDictionary[_eventType];

                // Listeners run newest first; iterating backwards means a listener removed at or
                // after the current index does not shift the ones still to run.
                for (int i = listener.Count - 1; i >= 0; i--)
                {
                    listener[i](_args);
                }
            }
            else
            {
                Debug.LogError("Cannot find eventType =" + _eventType);
            }
        }


        public void RemoveListenerDuringDispatch()
        {
            if (m_removeListener.Count > 0)
            {
                // Because the queue is keyed by event key, it holds at most one pending removal
                // per event.
                foreach (var item in m_removeListener)
                {
                    RemoveEventListener(item.Key, item.Value);
                }
                m_removeListener.Clear();
            }
        }

        /// <summary>
        /// Remove Event
        /// </summary>
        /// <param name="_eventKey">Event Key</param>
        public void RemoveEvent(string _eventKey)
        {
            // Removing a key also drops all its listeners; dispatching it afterwards logs an error
            // until it is added again.
            if (m_listenerDictionary.ContainsKey(_eventKey))
            {
                m_listenerDictionary.Remove(_eventKey);
            }
        }

        public void RemoveAll()
        {
            m_listenerDictionary.Clear();
        }
    }
}
