/*
 * On Awake, even in edit mode, takes the parent renderer's sorting layer and sets the configured
 * sorting order.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextMeshSortingLayerHelper : MonoBehaviour
{
	public int sortingLayerOrder;

	private void Awake ()
	{
		this.GetComponent<Renderer>().sortingLayerID = this.transform.parent.GetComponent<Renderer>().sortingLayerID;
		this.GetComponent<Renderer>().sortingOrder = this.sortingLayerOrder;
	}
}
