/// <summary>
/// Six timer reactions, such as enabling, activating for a time or swapping start and end.
/// </summary>
public enum TimerReactionType{EnableDisable, TurnActiveTurnInactive, TurnActiveForTime, EnableForTime, EnableModulo, SwapStartAndEnd}
