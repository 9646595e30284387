/*
 * Describes one touch target for TouchDispatcher. It holds the receiver of callbacks, the collider
 * used as the hit area, a sort order, a swallow flag, and the dispatcher's own removal marker.
 */
using UnityEngine;

public class TouchDelegate
{
    public int zOrder;
    public TouchDispatcherDelegate target;
    public Collider2D collider;
    public bool enabled = true;
    public bool swallowTouches = true;

	public bool touched;
	/// <summary>
	/// Set by the dispatcher when a touch ends or is canceled, and cleared when the target leaves
	/// the active list.
	/// </summary>
	public bool removeFromActive;

	public TouchDelegate(TouchDispatcherDelegate target, Collider2D collider, int zOrder, bool swallowTouches)
	{
		this.target = target;
		this.collider = collider;
		this.zOrder = zOrder;
		this.swallowTouches = swallowTouches;
	}
}
