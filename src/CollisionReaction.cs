/// <summary>
/// Eight collision reactions, some pairing a movement outcome with damage.
/// </summary>
public enum CollisionReaction{
Pass, Stop,Pushback,PushbackDamage, StopDamage, PassDamage, Die,PassFromBelow
}
