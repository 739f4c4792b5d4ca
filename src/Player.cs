/*
 * Drives both the controlled player and its replaying dummy, which share this script and differ
 * only by isDummy. Each physics step increments timer. The player reads keys, moves the camera,
 * runs and jumps, and records the resulting Actions value under that timer in GameManager; a
 * replaying dummy fetches the value for the same timer and performs it. Pressing R resets velocity
 * and timers, and the player also moves both bodies and starts the next round. Touching a save
 * point moves startPosi there, and touching the goal shows the canvas.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum Actions
    {
        None,
        Jump,
        Left,
        Right,
        LeftJump,
        RightJump
    }
    public Transform mainCamera;
    private Vector3 startPosi;
    private GameManager gameManager;
    private Rigidbody2D rigi;

    public bool isDummy,isReplaying;
    [SerializeField]
    int timer;
    /// <summary>
    /// -1 matches no frame count, so the first R press always goes through.
    /// </summary>
    private int respawnFrame = -1;

    public KeyCode jumpKey, runLeftKey, runRightKey;
    public float maxRunSpeed, runAccel,jumpForce;
    public bool canJump;

    public Canvas canvas;
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        mainCamera = GameObject.Find("Main Camera").transform;
        rigi = GetComponent<Rigidbody2D>();
        startPosi = transform.position;
        canvas.enabled = false;
    }
    private void Start()
    {
        timer = 0;
    }

    private void FixedUpdate()
    {
        timer += 1;
        // Both the player and the dummy read this key, so both reset their timers together. The key
        // stays down for the whole frame, which can hold several physics steps, so R respawns once.
        if (Input.GetKeyDown(KeyCode.R) && respawnFrame != Time.frameCount)
        {
            respawnFrame = Time.frameCount;
            Respawn();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (isDummy)
        {
            if (isReplaying)
            {
                switch (gameManager.GetAction(timer))
                {
                    case Actions.None:
                        StopFromRun();
                        break;
                    // Jump replays with StopFromRun to match the player's branch that records Jump
                    // only when no run key is held.
                    case Actions.Jump:
                        Jump();
                        StopFromRun();
                        break;
                    case Actions.Left:
                        Run(true);
                        break;
                    case Actions.Right:
                        Run(false);
                        break;
                    case Actions.LeftJump:
                        Run(true);
                        Jump();
                        break;
                    case Actions.RightJump:
                        Run(false);
                        Jump();
                        break;
                }
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                // The camera leads 7 units toward the held arrow key, or centres on the player;
                // only x follows, while y and z stay put.
                mainCamera.transform.position = new Vector3(transform.position.x - 7, mainCamera.transform.position.y, mainCamera.transform.position.z);
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                mainCamera.transform.position = new Vector3(transform.position.x + 7, mainCamera.transform.position.y, mainCamera.transform.position.z);
            }
            else
            {
                mainCamera.transform.position = new Vector3(transform.position.x, mainCamera.transform.position.y, mainCamera.transform.position.z);
            }

            // isJump is true only if Jump actually fired, so holding the key in the air records a
            // plain run or None, not a jump.
            bool isJump = false;
            // GetKeyDown implies GetKey, so holding the key retries the jump every step and it
            // fires on the first step where canJump is set.
            if (Input.GetKeyDown(jumpKey))
            {
                isJump = Jump();
            }
            else if (Input.GetKey(jumpKey))
            {
                isJump = Jump();
            }

            if (Input.GetKey(runLeftKey)||Input.GetKeyDown(runLeftKey))
            {
                Run(true);
                if (isJump)
                {
                    gameManager.SetAction(timer, Actions.LeftJump);
                }
                else
                {
                    gameManager.SetAction(timer, Actions.Left);
                }
            }
            else if (Input.GetKey(runRightKey)||Input.GetKeyDown(runRightKey))
            {
                Run(false);
                if (isJump)
                {
                    gameManager.SetAction(timer, Actions.RightJump);
                }
                else
                {
                    gameManager.SetAction(timer, Actions.Right);
                }
            }
            else
            {
                StopFromRun();
                if (isJump)
                {
                    gameManager.SetAction(timer, Actions.Jump);
                }
                else
                {
                    gameManager.SetAction(timer, Actions.None);
                }
            }
        }
    }
    /// <summary>
    /// Only the player calls ReplacePlayerAndDummy and StartNextRound, so they run once per respawn
    /// even though the dummy respawns too.
    /// </summary>
    public void Respawn()
    {
        rigi.velocity = Vector2.zero;
        timer = 0;
        if (!isDummy)
        {
            gameManager.ReplacePlayerAndDummy(startPosi);
            gameManager.StartNextRound();
        }
    }
    private bool Jump()
    {
        if (canJump == true)
        {
            // Vertical velocity is zeroed first, so every jump starts at exactly jumpForce upward
            // whether the body was falling or rising.
            rigi.velocity = new Vector2(rigi.velocity.x, 0);
            rigi.velocity += new Vector2(0,jumpForce);
            return true;
        }
        return false;
    }
    private void Run(bool left)
    {
        if(left == true)
        {
            // The cap is checked before adding, so speed can pass maxRunSpeed by up to one
            // runAccel; with max 5 and accel 2, a speed of -4 becomes -6.
            if(rigi.velocity.x > -maxRunSpeed)
            rigi.velocity += new Vector2(-runAccel,0);
        }
        else
        {
            if(rigi.velocity.x < maxRunSpeed)
            rigi.velocity += new Vector2(runAccel, 0);
        }
    }
    private void StopFromRun()
    {
        // Speeds within runAccel of zero are set to zero instead of reduced, so braking never
        // flips direction; with accel 2, a speed of 1.5 becomes 0.
        if(rigi.velocity.x > runAccel)
        rigi.velocity -= new Vector2(runAccel, 0);
        else if(rigi.velocity.x < -runAccel)
        rigi.velocity += new Vector2(runAccel, 0);
        else
        rigi.velocity = new Vector2(0, rigi.velocity.y);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.gameObject.tag);
        if (collision.gameObject.tag == "SavePoint")
        {
            // Later respawns place both bodies from this point, and ChangeSavePoint disables its
            // collider so it does not trigger again.
            startPosi = collision.transform.position;
            gameManager.ChangeSavePoint(collision.gameObject);
        }
        else if(collision.gameObject.tag == "Goal")
        {
            canvas.enabled = true;
        }
    }
}
