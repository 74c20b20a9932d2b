using System.ComponentModel;

namespace Peekaboo.Desktop.ViewModels;

/// <summary>
/// The surface the mock-interview stage binds to. Kept narrow so any room
/// driver can share one UI contract.
/// </summary>
public interface IPracticeRoom : INotifyPropertyChanged
{
    MockStage Stage { get; }
    bool IsSpeaking { get; }

    /// <summary>
    /// The room's own teardown. Callers fire it and continue shutting
    /// themselves down.
    /// </summary>
    Task EndAsync();
}

/// <summary>
/// Stages a room moves through during one mock interview, ending at Done.
/// </summary>
public enum MockStage { Ready, Thinking, Speaking, Listening, Scoring, Done }
