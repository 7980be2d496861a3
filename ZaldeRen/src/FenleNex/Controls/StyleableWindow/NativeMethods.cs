/*
 * Imports the user32 functions that get a window's system menu, enable or disable its items, show
 * a menu as a popup at a screen position and post a message to a window without waiting for it to
 * be handled.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace FenleNex.Controls.StyleableWindow;

internal static class NativeMethods
{
    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

    /// <summary>
    /// The x and y arguments are screen coordinates, not coordinates relative to the window.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern int TrackPopupMenuEx(
        IntPtr hmenu, uint fuFlags, int x, int y,
        IntPtr hwnd, IntPtr lptpm
    );

    [DllImport("user32.dll")]
    internal static extern IntPtr PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
}
