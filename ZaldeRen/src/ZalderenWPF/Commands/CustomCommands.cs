/*
 * Declares four shared routed UI commands, each carrying display text, a command name, this class
 * as owner type and one keyboard shortcut, so elements can bind to them by these static fields.
 */
using System.Windows.Input;

namespace ZalderenWPF.Commands
{
    public class CustomCommands
    {
        /// <summary>
        /// Alt+F4 is attached as an input gesture, so pressing it raises this command and routes it
        /// through the element tree to whichever command binding handles it.
        /// </summary>
        public static readonly RoutedUICommand CloseApplication = new RoutedUICommand("Translate Close Application", "CloseApplication", typeof(CustomCommands), new InputGestureCollection
        {
            new KeyGesture(Key.F4, ModifierKeys.Alt)
        });
        public static readonly RoutedUICommand StartProcessingMedia = new RoutedUICommand("Translate Start Processing Media", "StartProcessingMedia", typeof(CustomCommands), new InputGestureCollection
        {
            new KeyGesture(Key.Return, ModifierKeys.Control)
        });
        public static readonly RoutedUICommand NewReport = new RoutedUICommand("Translate New Report", "NewReport", typeof(CustomCommands), new InputGestureCollection
        {
            new KeyGesture(Key.N, ModifierKeys.Control)
        });
        public static readonly RoutedUICommand ShowReports = new RoutedUICommand("Translate ShowReports", "ShowReports", typeof(CustomCommands), new InputGestureCollection
        {
            new KeyGesture(Key.R, ModifierKeys.Control)
        });
    }
}
