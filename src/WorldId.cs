/*
 * A numeric world identifier that is compared only by its id. The named constants cover 0 through
 * 24, and allWorlds lists that whole range. parentWorldId maps the three medieval and three
 * western sub-worlds to their portal worlds. ==, !=, Equals and GetHashCode all go through id, so
 * two values built from the same number are interchangeable, including as dictionary keys.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Identifies a world by number; the named worlds are the game's campaign regions.
/// </summary>
[Serializable]
public struct WorldId {
	public int id;

	public WorldId(int id) {
		this.id = id;
	}

	public static readonly WorldId tutorialWorld = new WorldId(0);
	public static readonly WorldId moonWorld = new WorldId(1);
	public static readonly WorldId farmlandsWorld = new WorldId(2);
	public static readonly WorldId winterWorld = new WorldId(3);
	public static readonly WorldId grasslandsWorld = new WorldId(4);
	public static readonly WorldId tropicalWorld = new WorldId(5);
	public static readonly WorldId rainbowRailWorld = new WorldId(6);
	public static readonly WorldId harvestHaulWorld = new WorldId(7);
	public static readonly WorldId christmasWorld = new WorldId(8);
	public static readonly WorldId industrialWorld = new WorldId(9);
	public static readonly WorldId siloSafariWorld = new WorldId(10);
	public static readonly WorldId woodlandsWorld = new WorldId(11);
	public static readonly WorldId trunkTroubleWorld = new WorldId(12);
	public static readonly WorldId metroWorld = new WorldId(13);
	public static readonly WorldId metroBossWorld = new WorldId(14);
	public static readonly WorldId rocketWorld = new WorldId(15);
	public static readonly WorldId farawayWorld = new WorldId(16);
	public static readonly WorldId medievalPortalWorld = new WorldId(17);
	public static readonly WorldId westernPortalWorld = new WorldId(18);
	public static readonly WorldId medievalForestWorld = new WorldId(19);
	public static readonly WorldId medievalCastleWorld = new WorldId(20);
	public static readonly WorldId medievalDragonWorld = new WorldId(21);
	public static readonly WorldId westernPrarieWorld = new WorldId(22);
	public static readonly WorldId westernDesertWorld = new WorldId(23);
	public static readonly WorldId westernMausoleumWorld = new WorldId(24);

	/// <summary>
	/// Sub-worlds share the unlock and rating of their portal world.
	/// </summary>
	public static WorldId? parentWorldId(WorldId world) {
		// Any world outside these six, the portal worlds included, has no parent and gets null.
		if (world == medievalForestWorld || world == medievalCastleWorld || world == medievalDragonWorld) {
			return medievalPortalWorld;
		}
		if (world == westernPrarieWorld || world == westernDesertWorld || world == westernMausoleumWorld) {
			return westernPortalWorld;
		}
		return null;
	}

	public static List<WorldId> allWorlds() {
		var worlds = new List<WorldId>();
		// The range runs from tutorialWorld's 0 to westernMausoleumWorld's 24, so it yields 25
		// ids. It only reaches past 24 if this upper bound changes.
		for (int i = tutorialWorld.id; i <= westernMausoleumWorld.id; i++) {
			worlds.Add(new WorldId(i));
		}
		return worlds;
	}

	public static bool operator ==(WorldId id1, WorldId id2) {
		return id1.id == id2.id;
	}

	public static bool operator !=(WorldId id1, WorldId id2) {
		return id1.id != id2.id;
	}

	public override bool Equals(object obj) {
		// A boxed WorldId with the same id is equal. Any other object, null included, is not.
		return obj is WorldId && ((WorldId)obj).id == id;
	}

	/// <summary>
	/// Hashing the id alone puts equal ids in the same hash bucket, as Equals requires.
	/// </summary>
	public override int GetHashCode() {
		return id.GetHashCode();
	}
}
