/// <summary>
/// Internal, since it has no modifier; four teleporter phases from idle to casting out.
/// </summary>
enum Teleporterstate{Idle,DrawingIn, Active,CastingOut}
