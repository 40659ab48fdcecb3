/// <summary>
/// Ten unlock behaviours, such as moving up, vanishing, appearing or toggling activity.
/// </summary>
public enum UnlockBehaviour {MoveUp,Vanish,Appear,TurnActive,TurnInactive,MoveToResetPosition,OrderedKeys,SequencedKeyManager,turnActiveForTime,activateKeyReseter}
