/*
 * Component holding an ExcelHolder reference that the Inspector hides.
 */
using UnityEngine;

public class LoadAsset : MonoBehaviour 
{
	[HideInInspector]
	public ExcelHolder holder;
	void Awake() {
	}
}
