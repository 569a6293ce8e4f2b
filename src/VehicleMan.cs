using UnityEngine;

/// <summary>
/// Drives the cars from the stick values of whoever sits at the wheel.
/// </summary>
public class VehicleMan : MonoBehaviour
{
    private static VehicleMan s_Instance = null;
    public static VehicleMan instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(VehicleMan)) as VehicleMan); }
    }

    public GameObject[] cars;
    public float speed = 20f;
    public float turnSpeed = 60f;

    /// <summary>
    /// One frame of driving: leftvert is the throttle, lefthorz the steering.
    /// </summary>
    public void setInputs(float leftvert, float lefthorz, float rightvert, float righthorz, int carNumber)
    {
        Transform car = cars[carNumber].transform;
        car.Rotate(0, lefthorz * turnSpeed * Time.deltaTime, 0);
        car.position += car.forward * (leftvert * speed * Time.deltaTime);
    }

    public void nofuelSound(int carNumber)
    {
        SoundManager.instance.playSound("nofuel", cars[carNumber].transform.position, 1f, 1f, false, null);
    }
}
