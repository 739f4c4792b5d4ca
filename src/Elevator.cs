/*
 * Moves the object up toward upPosi.y by speed per physics step while a button holds it on, and
 * down toward downPosi.y otherwise.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    [SerializeField]
    private bool buttonOn;
    public Vector3 upPosi, downPosi;
    public float speed;
    private void FixedUpdate()
    {
        if (buttonOn)
        {
            // Stepping stops within one speed of the target and then snaps the whole position, x
            // and z included, to upPosi, so it never overshoots.
            if(this.transform.position.y < upPosi.y - speed)
            this.transform.position += new Vector3(0,speed,0);
            else
            this.transform.position = upPosi;
        }
        else
        {
            if(this.transform.position.y>downPosi.y + speed)
            this.transform.position -= new Vector3(0,speed,0);
            else
            this.transform.position = downPosi;
        }
    }
    public void ButtonOn(int buttonNum)
    {
        buttonOn = true;
    }
    public void ButtonOff(int buttonNum)
    {
        buttonOn = false;
    }
}
