/*
 * Moves the player along corridors between intersections, and a key press starts motion only while
 * the player is stopped and toward a direction that calculateDirections left open. The player
 * translates each frame until OnTriggerEnter2D reports an Intersection trigger. It then eases onto
 * that trigger, snaps when close, stops, and recomputes the open directions and arrow hints.
 * WinArea and LoseArea also slow the player and set bFinish, so it eases in and, within one unit,
 * finishGame shows the result panel after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed;
    public GameObject upArrow;
    public GameObject downArrow;
    public GameObject rightArrow;
    public GameObject leftArrow;
    public GameObject win;
    public GameObject lose;
    public GameObject black;
    public GameObject tear;

    private bool bIntersect;
    private bool bMove;
    private bool bFinish;
    private bool bWin;
    private bool bBlack;
    /// <summary>
    /// Indexed by eDirections, and true means no Wall-tagged collider lies within one unit that
    /// way.
    /// </summary>
    private bool[] bDirections;
    private Vector2 direction;
    private RaycastHit2D hit;
    private LayerMask mask;
    private Animator anim;
    private Animator blackAnim;
    private SpriteRenderer sRender;
    private GameObject inter;
    private GameObject objetive;

    private enum eDirections { UP, DOWN, LEFT, RIGHT };


    void Start()
    {
        anim = GetComponent<Animator>();
        blackAnim = black.GetComponent<Animator>();
        sRender = GetComponent<SpriteRenderer>();
        bIntersect = false;
        bBlack = false;
        objetive = null;
        bDirections = new bool[4];
        mask = LayerMask.GetMask("Wall");
        calculateDirections();
    }

    void Update()
    {
        // Clearing bIntersect lets the translate branch below run again. Animator Direction uses 0
        // for down or idle, 1 for up and 2 for either side, with flipX choosing left.
        if (Input.GetKeyDown(KeyCode.W) && !bMove && bDirections[(int)eDirections.UP])
        {
            direction = Vector2.up;
            bIntersect = false;
            bMove = true;
            anim.SetInteger("Direction", 1);
        }
        if (Input.GetKeyDown(KeyCode.S) && !bMove && bDirections[(int)eDirections.DOWN])
        {
            direction = Vector2.down;
            bIntersect = false;
            bMove = true;
            anim.SetInteger("Direction", 0);
        }
        if (Input.GetKeyDown(KeyCode.D) && !bMove && bDirections[(int)eDirections.RIGHT])
        {
            direction = Vector2.right;
            bIntersect = false;
            bMove = true;
            anim.SetInteger("Direction", 2);
            sRender.flipX = false;
        }
        if (Input.GetKeyDown(KeyCode.A) && !bMove && bDirections[(int)eDirections.LEFT])
        {
            direction = Vector2.left;
            bIntersect = false;
            bMove = true;
            anim.SetInteger("Direction", 2);
            sRender.flipX = true;
        }


        if (bMove)
        {
            upArrow.SetActive(false);
            downArrow.SetActive(false);
            rightArrow.SetActive(false);
            leftArrow.SetActive(false);
        }
        if (!bIntersect && !bFinish)
        {
            transform.Translate(direction * speed * Time.deltaTime);
        }
        else if (bFinish)
        {
            // Eases toward the win or lose area until within one unit, then starts finishGame and
            // shows the tear on a loss.
            float k = Vector3.Distance(transform.position, inter.transform.position);
            if(k>1.0f)
            {
                transform.position = Vector3.Lerp(transform.position, inter.transform.position, speed * Time.deltaTime);
            }
            else
            {
                StartCoroutine(finishGame());
                anim.SetInteger("Direction", 0);
                if(!bWin)
                {
                    tear.SetActive(true);
                }
            }
        }
        else
        {
            // Each frame covers speed × deltaTime of the remaining gap, e.g. speed 5 at 0.02 s
            // closes 10%, so the gap only shrinks by a fraction each frame and the 0.09 threshold
            // below snaps the player and ends the move.
            transform.position = Vector3.Lerp(transform.position, inter.transform.position, speed * Time.deltaTime);
            //para poder detener al player
            float k = Vector3.Distance(transform.position, inter.transform.position);
            if (k < 0.09 && k!=0)
            {
                transform.position = inter.transform.position;
                bMove = false;
                anim.SetInteger("Direction", 0);
                calculateDirections();
            }
        }


    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Intersection")
        {
            bIntersect = true;
            inter = collision.gameObject;

            if (collision.gameObject.name == "WinArea")
            {
                // Dividing by 5, e.g. 5 to 1, slows the final approach.
                speed /= 5;
                bFinish = true;
                bWin = true;
                black.SetActive(false);
            }
            else if(collision.gameObject.name == "LoseArea")
            {
                speed /= 5;
                bFinish = true;
                bWin = false;
                black.SetActive(false);
            }
        }
        if (collision.gameObject.tag == "Black")
        {
            // Each entry into a Black trigger flips the flag, so a second entry restores the
            // animator bool.
            bBlack = bBlack ? false : true;
            blackAnim.SetBool("bBlack",bBlack);
        }
    }

    IEnumerator finishGame()
    {   
        yield return new WaitForSeconds(2f);
        if (bWin)
        {
            win.SetActive(true);
        }
        else
        {
            lose.SetActive(true);
        }
    }

    /// <summary>
    /// Resets every direction to open, then casts a one-unit ray on the Wall layer each way. A hit
    /// tagged Wall closes that direction and hides its arrow, and no hit shows the arrow. A layer
    /// hit without the Wall tag leaves the direction open and the arrow as it was.
    /// </summary>
    private void calculateDirections()
    {
        bDirections[(int)eDirections.UP] = true;
        bDirections[(int)eDirections.DOWN] = true;
        bDirections[(int)eDirections.LEFT] = true;
        bDirections[(int)eDirections.RIGHT] = true;

        // The rays start at transform.position, so this runs after snapping onto an intersection;
        // a wall 0.6 units up closes UP, one 1.5 units up does not.
        hit = Physics2D.Raycast(transform.position, Vector2.up, 1.0f, mask);
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "Wall")
            {
                bDirections[(int)eDirections.UP] = false;
                upArrow.SetActive(false);
            }
        }
        else
        {
            upArrow.SetActive(true);
        }
        hit = Physics2D.Raycast(transform.position, Vector2.down, 1.0f, mask);
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "Wall")
            {
                bDirections[(int)eDirections.DOWN] = false;
                downArrow.SetActive(false);
            }
        }
        else
        {
            downArrow.SetActive(true);
        }
        hit = Physics2D.Raycast(transform.position, Vector2.right, 1.0f, mask);
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "Wall")
            {
                bDirections[(int)eDirections.RIGHT] = false;
                rightArrow.SetActive(false);
            }
        }
        else
        {
            rightArrow.SetActive(true);
        }
        hit = Physics2D.Raycast(transform.position, Vector2.left, 1.0f, mask);
        if (hit.collider != null)
        {
            if (hit.collider.gameObject.tag == "Wall")
            {
                bDirections[(int)eDirections.LEFT] = false;
                leftArrow.SetActive(false);
            }
        }
        else
        {
            leftArrow.SetActive(true);
        }
    }
}
