/*
 * Moves the object it sits on in two ways. Every frame, Update drives it around an ellipse in its
 * local space. MoveBalll steps it toward successive Transforms in movePath and moves on through
 * ChangeDestNode once a node is reached.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Transform target;
    public bool moveBall = false;
    public float reachDis = 0.1f;
    public float speed = 1f;

    public float alternateSpeed = 2f;
    public float rotSpeed = 10f;

    public float speedBall = 5f;

    public Transform[] movePath;
    public int currentNodeID;

    public float width = 10f;
    public float height = 10f;
    public bool longPath = false;
    private float counter;

    public bool startPosFix = false;
    public bool fixPos = false;
    public void MoveBalll()
    {
        if (startPosFix)
        {
            transform.localPosition = movePath[0].localPosition;
            startPosFix = false;
        }

        Vector3 offset = movePath[currentNodeID].position - transform.position;

        if (currentNodeID <= 24)
        {
            longPath = false;
        }

        // The threshold is compared against the squared distance, so with reachDis 0.1 a node
        // counts as reached within about 0.32 units.
        if (offset.sqrMagnitude > reachDis)
        {
            offset = offset.normalized;
            transform.Translate(offset * speed * Time.deltaTime, Space.Self);
            Quaternion ballRotation = Quaternion.LookRotation(offset);
        }
        else
        {
            Debug.Log(currentNodeID + " offset max" + offset.sqrMagnitude);

            ChangeDestNode();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, reachDis);
    }

    void ChangeDestNode()
    {
        // After the last node the index equals movePath.Length and moveBall is cleared; MoveBalll
        // must not run again until currentNodeID is set back into range.
        currentNodeID++;
        Debug.Log(currentNodeID + " nodesC");
        if (currentNodeID == movePath.Length)
        {
            moveBall = false;
            fixPos = true;
        }
    }

    private void Update()
    {
        // With speed 1 the angle grows by one radian per second, so one lap takes about 6.28
        // seconds; width and height are the radii on x and y.
        counter += Time.deltaTime * speed;

        float x = Mathf.Cos(counter) * width;
        float y = Mathf.Sin(counter) * height;
        float z = 0;
        transform.localPosition = new Vector3(x, y, z);
    }
}
