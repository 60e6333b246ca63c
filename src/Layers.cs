/// <summary>
/// Layer indices for scenery, entities and projectiles, plus matching single-bit masks for physics
/// queries.
/// </summary>
public enum Layers {
	Scenery = 8,
	GoodEntity = 9,
	GoodProjectile = 10,
	BadEntity = 11,
	BadProjectile = 12,

	SceneryMask = 1<<8,
	GoodEntityMask = 1<<9,
	GoodProjectileMask = 1<<10,
	BadEntityMask = 1<<11,
	BadProjectileMask = 1<<12,
}
