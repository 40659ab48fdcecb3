/// <summary>
/// Lists four animation states: resting, walking, jumping and falling.
/// </summary>
public enum AnimationState{Resting,Walking,Jumping,Falling}
