/*
 * Four tab values, numbered zero to three in declared order.
 */
using System.Windows;

namespace Peekaboo.Desktop.ViewModels;

public enum DetailTab { Notes, Transcript, Ask, Details }
