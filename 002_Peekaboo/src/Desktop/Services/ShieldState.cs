/*
 * Three shield states; with no explicit values, Off is zero, the default.
 */
using System.Windows;
using System.Windows.Forms;
using Peekaboo.Core;
using Forms = System.Windows.Forms;

namespace Peekaboo.Desktop.Services;

public enum ShieldState
{
    Off,
    Excluded,
    Blacked,
}
