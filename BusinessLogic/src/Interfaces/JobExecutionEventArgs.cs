/*
 * Event data that carries the kind of job execution event, given through the constructor.
 */
using System;

namespace BusinessLogic.Interfaces
{
    public class JobExecutionEventArgs : EventArgs
    {
        public JobExecutionEventType EventType;

        public JobExecutionEventArgs(JobExecutionEventType eventType)
        {
            this.EventType = eventType;
        }
    }
}
