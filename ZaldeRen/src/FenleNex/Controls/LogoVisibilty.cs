/*
 * Lists three logo display modes, stored as the integers zero to two.
 */
using System.Windows.Controls;
using System.Windows;

namespace FenleNex.Controls;

public enum LogoVisibilty
{
    Disabled = 0,
    Plus = 1,
    Arrow = 2
}
