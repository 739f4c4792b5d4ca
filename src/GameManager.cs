/*
 * Records the player's action for each physics step in currentActions and hands them to the dummy
 * as previousActions to replay in the next round. Player writes through SetAction every step and
 * calls StartNextRound on respawn, and the dummy reads through GetAction using its own timer.
 * Reaching a new save point highlights it, disables its collider and restores the old point. It
 * also sets justChangeSP, so the next round's previousActions stays all None instead of receiving
 * a copy.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public Player player;
    public Player dummy;

    public Player.Actions[] currentActions;
    public Player.Actions[] previousActions;
    public GameObject currentSavePoint;

    public bool justChangeSP;

    public Sprite savePointS;
    public Sprite savePointSHighlight;
    private void Awake()
    {
        // The index is the timer value, which the player increments before writing, so slot 0
        // stays None.
        currentActions = new Player.Actions[5000];
        dummy = GameObject.Find("Dummy").GetComponent<Player>();
        player = GameObject.Find("Player").GetComponent<Player>();
        currentSavePoint = GameObject.Find("SavePoint0");

        savePointS = Resources.Load<Sprite>("SavePoint");
        savePointSHighlight = Resources.Load<Sprite>("SavePointHighlighted");

        justChangeSP = false;
    }
    /// <summary>
    /// Only read while the dummy is replaying, which StartNextRound turns on after it has filled
    /// previousActions. A step past the end of the last round reads as None.
    /// </summary>
    public Player.Actions GetAction(int time)
    {
        if (time < previousActions.Length)
        {
            return previousActions[time];
        }
        return Player.Actions.None;
    }
    public void SetAction(int time, Player.Actions action)
    {
        if (time < currentActions.Length)
        {
            currentActions[time] = action;
        }
        else
        {
            // Growing by 5000 slots is enough because the player writes on every step and its
            // timer rises by one, so time arrives here equal to the old length.
            Player.Actions[] tmp = new Player.Actions[currentActions.Length + 5000];
            for(int i = 0; i < currentActions.Length; i++)
            {
                tmp[i] = currentActions[i];
            }
            currentActions = tmp;
            currentActions[time] = action;
        }
    }
    public void StartNextRound()
    {
        previousActions = new Player.Actions[currentActions.Length];
        if (justChangeSP == false)
        {
            for (int i = 0; i < currentActions.Length; i++)
            {
                previousActions[i] = currentActions[i];
            }
            dummy.isReplaying = true;
        }
        // Each round starts again at 5000 slots, however far the last round grew.
        currentActions = new Player.Actions[5000];
        justChangeSP = false;
    }
    public void ReplacePlayerAndDummy(Vector3 savePointPosi)
    {
        dummy.transform.position = savePointPosi;
        // The player is placed 1.05 units above the dummy so the two do not start at the same
        // point.
        player.transform.position = savePointPosi + new Vector3(0, 1.05f, 0);
    }
    public void ChangeSavePoint(GameObject newSavePoint)
    {
        newSavePoint.GetComponent<SpriteRenderer>().sprite = savePointSHighlight;
        newSavePoint.GetComponent<BoxCollider2D>().enabled = false;
        currentSavePoint.GetComponent<SpriteRenderer>().sprite = savePointS;
        currentSavePoint.GetComponent<BoxCollider2D>().enabled = true;
        currentSavePoint = newSavePoint;
        Debug.Log("current save point: "+currentSavePoint.gameObject.name);
        justChangeSP = true;
        Debug.Log("CSP");
    }
}
