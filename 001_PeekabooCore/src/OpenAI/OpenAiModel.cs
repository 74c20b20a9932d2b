using System.Text.Json;
using Peekaboo.Core.Realtime;

namespace Peekaboo.Core.OpenAI;

/// <summary>One model the account can call, reduced to the fields the app shows and decides with.</summary>
public sealed record OpenAiModel(string Id, DateTimeOffset Created, string OwnedBy);
