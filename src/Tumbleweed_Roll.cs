/*
 * Moves a UI object sideways by speed units per second with Time.deltaTime. It spins by roll
 * degrees each frame and bobs vertically along a sine wave. Once its anchored x goes below -25 it
 * stops. When direction is false the object moves left. TapHandler waits on getStop and reads getX
 * and getY for tap markers.
 */
using UnityEngine;

public class Tumbleweed_Roll : MonoBehaviour
{
    private bool direction;
    private bool stop;
    private float distance;
    private Vector3 startPosition;
    public float speed = 15f;
    private float sine;

    [SerializeField] private float roll = 0.1f;
    // Start is called before the first frame update
    void Start()
    {
        // The starting y becomes the fixed centre line for the bob.
        startPosition = transform.position;
        distance = transform.position.x;
        stop = false;
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
        Wave();
        Travel();
    }

    public void StopRoll()
    {
        stop = true;
    }

    public void goOtherDirection()
    {
        direction = !direction;
    }

    private void Rotate()
    {
        if (stop) return;
        // The spin is per frame, not scaled by deltaTime, so it depends on the frame rate.
        transform.Rotate(Vector3.forward * (roll * (direction ? -1 : 1)));
    }

    private void Travel() {
        // This adds speed once per frame with no deltaTime, starting from the initial world x.
        distance += direction ? speed : -speed;
        if (stop) return;
        // Here x moves by speed times deltaTime, y is the start height plus the bob, and z is
        // forced to 0.
        Vector3 vec = new Vector3(transform.position.x + (direction ? speed : -speed) * Time.deltaTime, startPosition.y + sine, 0);
        transform.position = vec;
        if(GetComponent<RectTransform>().anchoredPosition.x < -25){
            StopRoll();
        }
    }

    private void Wave()
    {
        if (stop) return;
        // The bob swings by plus or minus 1/12, about 0.083, at 10 radians per second.
        sine = Mathf.Sin(Time.time * 10f) / 12;
    }

    public bool getStop(){
	return stop;
    }

    public float getX(){
     return GetComponent<RectTransform>().anchoredPosition.x;
    }

    public float getY(){
    return GetComponent<RectTransform>().anchoredPosition.y;
    }

    public float getDistance(){
	return distance;
    }
}
