/*
 * Pools copies of one Resources prefab under a parent object and hands out a copy again once its
 * animation has finished. The constructor loads the prefab, moves it to (0,101) so that copies
 * start there, and then pre-creates the requested number of copies. acquireReusableNode searches
 * round-robin from the slot after the last hit, and it adds a new copy when no copy is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatedNodeCache {

	private string prefabName;
	private GameObject parent;
	private List<GameObject> nodeCache;
	private GameObject stampObject;
	private int lastUsedIndex;

	public AnimatedNodeCache(string prefabName, GameObject parent, int capacity) {
		this.stampObject = Resources.Load<GameObject>(prefabName);
		this.stampObject.transform.position = new Vector3(0,101);
		this.prefabName = prefabName;
		this.parent = parent;
		this.nodeCache = new List<GameObject>();

		this.warmUpWithCapacity(capacity);
	}

	private void unmakeNode(GameObject node) {
		GameObject.Destroy(node.gameObject);
	}
	
	private GameObject makeNode() {
		GameObject o = GameObject.Instantiate(this.stampObject);
		o.transform.parent = this.parent.transform;
		return o;
	}

	private void warmUpWithCapacity(int capacity) {
		for(int i=0; i < capacity; ++i) {
			GameObject emptyNode = this.makeNode();
			// Only copies of this prefab get their label set to "10" while the pool warms up.
			if(this.prefabName == "Prefabs/HUD/ScorePointsLabel") {
				SceneNodeTextWithOutlineNode textNode = emptyNode.GetComponent<SceneNodeTextWithOutlineNode>();
				textNode.setText(10.ToString());
			}
			this.nodeCache.Add(emptyNode);
		}
	}

	private void cleanUp() {
		foreach (GameObject node in this.nodeCache) {
			this.unmakeNode(node);
		}
		this.nodeCache.Clear();
	}

	public GameObject acquireReusableNode() {
		for (int i = this.lastUsedIndex; i < this.nodeCache.Count + this.lastUsedIndex; ++i) {
			GameObject node = this.nodeCache[i % this.nodeCache.Count];
			Animator animator = node.GetComponent<Animator>();
			// A node is free when layer 0 of its Animator has reached normalized time 1. With 4
			// nodes and lastUsedIndex 2, the scan checks slots 2, 3, 0 and 1.
			if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
				this.lastUsedIndex = i + 1;
				return node;
			}
		}

		//no more available nodes, lets create a new one
		GameObject newNode = this.makeNode();
		this.nodeCache.Add(newNode);
		this.lastUsedIndex += 1;

		return newNode;
	}

}
