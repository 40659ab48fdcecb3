/// <summary>
/// Three wall jump phases: idle, sliding down, and walljumped.
/// </summary>
public enum WalljumpState{idle,slidingDown,walljumped}
