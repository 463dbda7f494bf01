// Namespaces that using lines of the boss files name (Prime31 in DarumaBossEnemy, Game.Entities in
// TiranoProjectile, UT.API in the Tirano states). The files use nothing from them.
namespace Prime31 { }
namespace Game.Entities { }
namespace UT.API { }
