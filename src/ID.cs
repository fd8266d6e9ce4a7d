/*
 * Holds one public integer identifier on a GameObject.
 */
using UnityEngine;

public class ID : MonoBehaviour {
	public int _ID; 
}
