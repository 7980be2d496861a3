/*
 * Sends alert and action requests to whatever handlers subscribe to its events, through one shared
 * instance created on first read of Instance. ShowAlert and ShowAlertDialog both raise AlertEvent
 * and differ only in the showAsDialog flag they pass. InvokeActionEvent raises ActionEvent. With
 * no subscribers, each call does nothing.
 */
using BusinessLogic.Interfaces;
using System;

namespace BusinessLogic.Alert
{
    public class AlertProvider : IAlert
    {
        /// <summary>
        /// Backing field for Instance, typed as the interface and null until Instance is first
        /// read.
        /// </summary>
        private static IAlert m_AlertProvider;
        public static IAlert Instance
        {
            get
            {
                if (m_AlertProvider == null)
                {
                    m_AlertProvider = new AlertProvider();
                }
                return m_AlertProvider;
            }
        }

        public event Interfaces.AlertEventHandler AlertEvent;
        public event Interfaces.ActionEventHandler ActionEvent;

        public void ShowAlert(string title, string description, Tuple<string, bool, Action>[] buttons = null)
        {
            AlertEvent?.Invoke(title, description, false, buttons);
        }

        public void ShowAlertDialog(string title, string description, Tuple<string, bool, Action>[] buttons = null)
        {
            AlertEvent?.Invoke(title, description, true, buttons);
        }

        public void InvokeActionEvent(string action, params object[] args)
        {
            ActionEvent?.Invoke(action, args);
        }
    }
}
