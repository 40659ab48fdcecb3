/// <summary>
/// Two shaking intensities, medium and high, ordered from weaker to stronger.
/// </summary>
public enum ShakingIntensity{Medium,High}
