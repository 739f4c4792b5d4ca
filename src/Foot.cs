/*
 * Lets the parent Player jump only while this child collider touches something not tagged
 * CantJump: touching sets canJump and leaving clears it.
 */
using UnityEngine;

public class Foot : MonoBehaviour
{
    private Player player;

    private void Awake()
    {
        player = transform.parent.GetComponent<Player>();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "CantJump")
        {
            player.canJump = true;
        }
    }
    /// <summary>
    /// Leaving any one surface clears the flag even if another is still touched; that surface's
    /// next Stay sets it again.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "CantJump")
        {
            player.canJump = false;
        }
    }
    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "CantJump")
        {
            player.canJump = true;
        }
    }
}
