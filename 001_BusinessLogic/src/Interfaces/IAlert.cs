/*
 * Defines the alert contract and the two delegate shapes that its events use.
 */
using System;

namespace BusinessLogic.Interfaces
{
    public interface IAlert
    {
        event AlertEventHandler AlertEvent;

        void ShowAlert(string title, string description, Tuple<string, bool, Action>[] buttons = null);

        void ShowAlertDialog(string title, string description, Tuple<string, bool, Action>[] buttons = null);
        
        event ActionEventHandler ActionEvent;

        /// <summary>
        /// To Invoke Action events from this library.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="args"></param>
        void InvokeActionEvent(string action, params object[] args);
    }

    /// <summary>
    /// The showAsDialog flag is how a subscriber tells the two alert calls apart: AlertProvider
    /// passes false from ShowAlert and true from ShowAlertDialog.
    /// </summary>
    public delegate void AlertEventHandler(string title, string description, bool showAsDialog,
        Tuple<string, bool, Action>[] buttons = null);

    /// <summary>
    /// Receives the action name and the params array given to InvokeActionEvent.
    /// </summary>
    public delegate void ActionEventHandler(string action, params object[] args);
}
