/*
 * Turns its object about an axis at rpm turns per minute.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rpm = 10.0f;
    public Vector3 axis = Vector3.right;
	
    // Update is called once per frame
    void Update()
    {
        // Converts turns per minute to degrees per second: 10 rpm gives 10 * 360 / 60 = 60 degrees
        // per second.
        float degreesPerSecond = rpm * 360f / 60f;
        float angle = degreesPerSecond * Time.deltaTime;
        transform.Rotate(axis, angle);
    }
}
