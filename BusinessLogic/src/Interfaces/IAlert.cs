/*
 * Declares the alert contract. Callers request a message or a dialog with optional buttons, or a
 * named action with arguments, and implementers pass each request on to event subscribers.
 */
using System;

namespace BusinessLogic.Interfaces
{
    /// <summary>
    /// Each button tuple holds a label string, a bool flag and the Action to run.
    /// </summary>
    public delegate void AlertEventHandler(string title, string description, bool showAsDialog, Tuple<string, bool, Action>[] buttons = null);
    public delegate void ActionEventHandler(string action, params object[] args);

    public interface IAlert
    {
        event AlertEventHandler AlertEvent;
        event ActionEventHandler ActionEvent;
        void ShowAlert(string title, string description, Tuple<string, bool, Action>[] buttons = null);
        void ShowAlertDialog(string title, string description, Tuple<string, bool, Action>[] buttons = null);
        void InvokeActionEvent(string action, params object[] args);
    }
}
