/// <summary>
/// A car on a road: it runs as a train does, but does not answer taps; at the road's end it
/// starts again from the road's other end.
/// </summary>
public class Car : Train {
	public override void moveToNextPoint() {
		if (toPoint.nextPoint(fromPoint) != null) {
			base.moveToNextPoint();
			return;
		}
		TrackPoint from = toPoint;
		TrackPoint to = fromPoint;
		while (to.nextPoint(from) != null) {
			TrackPoint further = to.nextPoint(from);
			from = to;
			to = further;
		}
		fromPoint = to;
		toPoint = from;
	}
}
