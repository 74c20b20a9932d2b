/*
 * Seven home page values, numbered zero to six in declared order.
 */
using System.Windows;

namespace Peekaboo.Desktop.ViewModels;

public enum HomePage
{
    Sessions,
    SessionDetail,
    Resumes,
    Documents,
    Settings,
    ResumeMaker,
    Headshots,
}
