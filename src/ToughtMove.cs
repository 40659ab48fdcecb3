/// <summary>
/// Nine move kinds, from jumping pads and flying to grinding and wall jumps.
/// </summary>
public enum ToughtMove {jumpingpad,fly,run,runOnUnevenSurface,sidestep,grind,stomp,onoffplatform,walljump}
