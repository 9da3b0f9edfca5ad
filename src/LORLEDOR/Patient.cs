/*
 * When a task is initialised, after the base InitTask runs, this builds a hashtable that pairs the
 * task ID with a KillPatient task event of count 1.
 */
using System.Collections;
using UnityEngine;

namespace Multiverse.LORLEDOR {
    public class Patient : LORLEDOR_Object
    {
        private Hashtable m_eventArgs;

        public override void InitTask(string _taskID)
        {
            base.InitTask(_taskID);
            m_eventArgs = new Hashtable();
            TaskEventArgs _taskEventArgs = new TaskEventArgs("KillPatient", 1);
            m_eventArgs.Add("TaskID", _taskID);
            m_eventArgs.Add("TaskEventArgs", _taskEventArgs);
        }
    }
}
