/*
 * Turns device tilt on the z axis into a movement value every frame, ignoring small tilts.
 */
using UnityEngine;

public class AccelerometerInput : MonoBehaviour
{
    float move, acc;

    public float Value => move;

    float speed = 10f, moveThreshold = 0.15f;

    void Update()
    {
        move = 0f;
        acc = Input.acceleration.z;
        if (Mathf.Abs(acc) > moveThreshold)
        {
            move = acc * speed;
        }
    }
}
