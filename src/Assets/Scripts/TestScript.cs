using UnityEngine;

/// <summary>
/// Every method here is empty, so attaching this component has no effect.
/// </summary>
public class TestScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void buttonOnClick() {
	}
}
