using UnityEngine;

public class SortingOrder : MonoBehaviour {

	[SerializeField]
	private int order;
	
	MeshRenderer _renderer = null;

	void Start() 
	{
		_renderer = GetComponent<MeshRenderer>();
		// Throws if the object has no MeshRenderer.
		_renderer.sortingOrder = order;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
