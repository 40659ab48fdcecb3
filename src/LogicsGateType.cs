/// <summary>
/// Five logic gate kinds: and, or, not, branch and equivalence.
/// </summary>
public enum LogicsGateType {and,or,not,branch,equivalence}
