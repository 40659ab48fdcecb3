/// <summary>
/// Four damage kinds: sinking, pushback, hurting and killing.
/// </summary>
public enum DamageType{sink, pushback, hurt, kill}
