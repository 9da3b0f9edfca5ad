/*
 * Bounded buffer for combo input. Push appends at the tail and, once Count reaches capacity, drops
 * the oldest item at the head. Pop removes the newest item from the tail, First peeks the oldest,
 * and Clear returns every item oldest first before emptying.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Multiverse.LORLEDOR
{
    /// <summary>
    /// 建立用於Combo系統的資料結構
    /// 特色:
    /// 1.其處理Combo的輸入為先進先出(First In First Out)
    /// 2.限定Stack capacity
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LinkedListStack<T>
    {
        LinkedList<T> m_linkedList;
        private int m_size;
        private int m_count;

        public LinkedListStack(int _size)
        {
            m_linkedList = new LinkedList<T>();
            this.m_size = _size;
            m_count = 0;
        }

        public int Count
        {
            get { return m_count; }
        }

        public T First
        {
            get
            {
                if (m_count > 0)
                {
                    return m_linkedList.First.Value;
                }
                // An empty buffer returns default(T), which can't be told apart from a stored
                // default value.
                return default(T);
            }
        }

        public void Push(T _item)
        {
            // With capacity 3 holding A, B, C, Push(D) removes A and leaves B, C, D with Count
            // still 3. Capacity 0 makes the first Push throw, because RemoveFirst runs on an empty
            // list.
            if (m_count == m_size)
            {
                m_linkedList.RemoveFirst();
            }
            else
            {
                m_count++;
            }
            m_linkedList.AddLast(_item);
        }

        public T Pop()
        {
            if (m_linkedList.Count > 0)
            {
                T t = m_linkedList.Last.Value;
                m_linkedList.RemoveLast();
                m_count--;
                return t;
            }
            // Popping when empty returns default(T) and leaves Count at 0.
            return default(T);
        }

        public bool IsFull()
        {
            if (m_count == m_size)
            {
                return true;
            }
            return false;
        }

        public List<T> Clear()
        {
            List<T> _list = new List<T>();
            foreach (var item in m_linkedList)
            {
                _list.Add(item);
            }
            this.m_linkedList.Clear();
            this.m_count = 0;
            return _list;
        }
    }
}
