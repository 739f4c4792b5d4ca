/*
 * A platform that patrols between two corners. Button 1 turns on vertical travel between
 * lowerRightConer.y and upperLeftConer.y, and button 2 turns on horizontal travel between
 * upperLeftConer.x and lowerRightConer.x, each at speed per physics step. Each axis keeps a pair
 * of reach flags that remember which end it last touched, so the platform moves away from that end
 * and turns around at each bound. Turning a button off pauses that axis where it is.
 */
using UnityEngine;

public class Plat : MonoBehaviour
{
    [SerializeField]
    private bool buttonHoriOn;
    private bool buttonVerOn;
    public Vector3 upperLeftConer;
    public Vector3 lowerRightConer;
    public bool reachUp = false;
    public bool reachLow = true;
    public bool reachRight = false;
    public bool reachLeft = true;
    public float speed;
    private void FixedUpdate()
    {
        if (buttonVerOn)
        {
            // Both checks run before the move. With bounds 0 and 3, speed 1 and a start at y 0,
            // the platform rises through 1 and 2 to 3, then the top check flips it down to 2.
            if (transform.position.y >= upperLeftConer.y)
            {
                reachUp = true;
                reachLow = false;
            }
            if(transform.position.y <= lowerRightConer.y)
            {
                reachLow = true;
                reachUp = false;
            }
            if (reachUp)
            {
                transform.position -= new Vector3(0, speed, 0);
            }
            if (reachLow)
            {
                transform.position += new Vector3(0, speed, 0);
            }
        }

        if (buttonHoriOn)
        {
            if (transform.position.x >= lowerRightConer.x)
            {
                reachRight = true;
                reachLeft = false;
            }
            if (transform.position.x <= upperLeftConer.x)
            {
                reachLeft = true;
                reachRight = false;
            }
            if (reachRight)
            {
                transform.position -= new Vector3(speed, 0, 0);
            }
            if (reachLeft)
            {
                transform.position += new Vector3(speed, 0, 0);
            }
        }
    }

    public void ButtonOn(int buttonNum)
    {
        if (buttonNum == 1)
        buttonVerOn = true;
        if (buttonNum == 2)
        buttonHoriOn = true;
    }
    public void ButtonOff(int buttonNum)
    {
        if (buttonNum == 1)
        buttonVerOn = false;
        if (buttonNum == 2)
        buttonHoriOn = false;
    }
}
