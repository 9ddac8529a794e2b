/*
 * Spins its object about the z axis at 300 degrees per second, in the negative direction.
 */
using UnityEngine;

public class ImgRotate : MonoBehaviour
{ 
	void Start ()
    {
	}

	void Update ()
    {
        transform.Rotate(Vector3.forward * -300 * Time.deltaTime); 
	}
}
