/*
 * Declares the application's routed commands. Each one has a display text, a name, this class as
 * its owner and one key gesture: Alt+F4, Ctrl+Enter, Ctrl+N and Ctrl+R. The commands contain no
 * logic of their own, and a view must add a CommandBinding to run handlers for them. A key gesture
 * runs a command only when an element on the route up from the focused element has a binding for
 * that command.
 */
using System;
using System.Windows.Input;

namespace ZaldeRen.Commands
{
    /// <summary>
    /// The fields are static readonly and are created once when the type is initialized, so every
    /// view that uses, for example, CustomCommands.NewReport gets the same instance. A
    /// CommandBinding matches a command by that instance, not by its Name or Text. The Text strings
    /// are what a bound menu item shows as its header when no header is set.
    /// </summary>
    public class CustomCommands
    {
        /// <summary>
        /// close the app
        /// </summary>
        public static readonly RoutedUICommand CloseApplication = new RoutedUICommand(
            "Translate Close Application",          // Text
            "CloseApplication",                     // Name
            typeof(CustomCommands),                 // Owner Type
            new InputGestureCollection()            // Input Gestures
            {
                new KeyGesture(Key.F4, ModifierKeys.Alt)
            });
        /// <summary>
        /// Start processing files
        /// </summary>
        public static readonly RoutedUICommand StartProcessingMedia = new RoutedUICommand(
            "Translate Start Processing Media",                                 // Text 
            "StartProcessingMedia",                                             // Name 
            typeof(CustomCommands),                                             // Owner Type
            new InputGestureCollection()                                        // Input Gestures
            {
                new KeyGesture(Key.Enter, ModifierKeys.Control)
            });

        /// <summary>
        /// Generate a new report
        /// </summary>
        public static readonly RoutedUICommand NewReport = new RoutedUICommand(
            "Translate New Report",                                                 // Text
            "NewReport",                                                            // Name
            typeof(CustomCommands),                                                 // Owner Type
            new InputGestureCollection()                                            // Input Gestures
            {
                new KeyGesture(Key.N, ModifierKeys.Control)
            });

        /// <summary>
        /// Show the reports
        /// </summary>
        public static readonly RoutedUICommand ShowReports = new RoutedUICommand(
            "Translate ShowReports",                                                // Text
            "ShowReports",                                                          // Name    
            typeof(CustomCommands),                                                 // Owner Type
            new InputGestureCollection()                                            // Input Gestures
            {
                new KeyGesture(Key.R, ModifierKeys.Control)
            }
         );
    }
}
