/*
 * Applies the inspector-set sorting layer and order to this object's MeshRenderer on Awake.
 */
using UnityEngine;

public class SortingLayerExposer : MonoBehaviour
{
	public string SortingLayerName = "UI";  // Our exposed property
	public int SortingOrder;
	void Awake(){
		gameObject.GetComponent<MeshRenderer> ().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer> ().sortingOrder = SortingOrder;

	}
}
