/*
 * A process-wide alert and action hub: callers ask for an alert or fire a named action, and the
 * request is passed on as an event to whoever has subscribed. ShowAlert and ShowAlertDialog raise
 * the same AlertEvent and differ only in the flag they pass.
 */
using BusinessLogic.Interfaces;
using System;

namespace BusinessLogic.Alert
{
    public class AlertProvider : IAlert
    {
        /// <summary>
        /// Holds the single shared instance; it is created on the first read of Instance and
        /// returned on every later read.
        /// </summary>
        private static IAlert m_AlertProvider = null;
        public static IAlert Instance
        {
            get
            {
                if (m_AlertProvider is null)
                {
                    m_AlertProvider = new AlertProvider();
                }
                return m_AlertProvider;
            }

        }

        public event AlertEventHandler AlertEvent;

        public void ShowAlert(string title, string description, Tuple<string, bool, Action>[] buttons = null)
        {
            // With no subscriber the null-conditional call does nothing. The buttons array is
            // passed on unchanged, null included.
            AlertEvent?.Invoke(title, description, false, buttons);
        }

        public void ShowAlertDialog(string title, string description, Tuple<string, bool, Action>[] buttons = null)
        {
            // Same as ShowAlert except that showAsDialog is true.
            AlertEvent?.Invoke(title, description, true, buttons);
        }

        public event ActionEventHandler ActionEvent;

        /// <summary>
        /// To Invoke Action events from this library.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="args"></param>
        public void InvokeActionEvent(string action, params object[] args)
        {
            // The args array reaches subscribers as given; with no subscriber the call is silently
            // dropped.
            ActionEvent?.Invoke(action, args);
        }
    }
}
