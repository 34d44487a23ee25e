/*
 * Holds a wagon's track connections; a new one starts with an empty array.
 */
namespace LevelEditor {
public class WagonProperties {
	public WagonConnection[] connections = new WagonConnection[0];
}
}
