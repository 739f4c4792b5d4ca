/*
 * A pressure switch. While a collider tagged Player or Dummy touches it, it shows pressColor and
 * calls ButtonOn on its target with its own buttonNum every frame; otherwise it shows
 * notPressColor and calls ButtonOff. buttonNum picks the target: 0 drives the elevator, and 1 and
 * 2 drive the plat, which uses the number to pick an axis. The calls repeat every frame, not only
 * when the state changes, so the targets simply hold the most recent state.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    private Vector3 upPosition;
    private bool isPressing;
    private SpriteRenderer spriteRenderer;
    public Color notPressColor,pressColor;
    public Elevator elevator;
    public Plat plat;
    /// <summary>
    /// A value other than 0, 1 or 2 matches no case, so the button then only changes colour and
    /// moves nothing.
    /// </summary>
    public int buttonNum;
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    private void Update()
    {
        Debug.Log(isPressing);
        if (isPressing)
        {
            spriteRenderer.color = pressColor;
            switch (buttonNum)
            {
                case 0:
                    elevator.ButtonOn(buttonNum);
                    break;
                case 1:
                    plat.ButtonOn(buttonNum);
                    break;
                case 2:
                    plat.ButtonOn(buttonNum);
                    break;
            }
        }
        else
        {
            spriteRenderer.color = notPressColor;
            switch (buttonNum)
            {
                case 0:
                    elevator.ButtonOff(buttonNum);
                    break;
                case 1:
                    plat.ButtonOff(buttonNum);
                    break;
                case 2:
                    plat.ButtonOff(buttonNum);
                    break;
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player" || collision.gameObject.tag == "Dummy")
        isPressing = true;
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Dummy")
            isPressing = true;
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Dummy")
        isPressing = false;
    }
}
