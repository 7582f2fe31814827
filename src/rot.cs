/*
 * Spins its object about the local up axis at 10 degrees per second.
 */
using UnityEngine;


public class rot : MonoBehaviour
{


    void Start()
    {
   
    }

    void Update()
    {
        transform.localEulerAngles += Vector3.up * Time.deltaTime * 10;
    }
}
