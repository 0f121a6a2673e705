/*
 * Lets the player drag an item with the mouse and sorts it on release: the trigger zone it last
 * touched decides whether it scores a point, loses one, or starts sliding left. The trigger
 * callbacks keep currentZoneTag current, and OnMouseUp reads it and then clears it. Scores go
 * through ScoreManager.Instance.
 */
using UnityEngine;

public class ObjectBehavior : MonoBehaviour
{
    private Rigidbody2D rb;
    private bool isDragging = false;
    private bool isSliding = false;
    private string currentZoneTag = "";
    public string objectTypeTag;
    public float moveSpeed = 1.5f;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.gravityScale = 1f;
        // Replaces any Inspector value with the object's own tag, so the matching bin is the one
        // with the same tag.
        objectTypeTag = gameObject.tag;
    }

    void Update()
    {
        if (isDragging)
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Converting to Vector2 drops the camera-derived Z, so the dragged object sits at Z 0.
            transform.position = mousePos;
        }
        else if (isSliding)
        {
            transform.Translate(Vector2.left * moveSpeed * Time.deltaTime);
        }
    }

    private void OnMouseDown()
    {
        if (!AnyOtherObjectBeingDragged())
        {
            isDragging = true;
            // Kinematic keeps gravity from pulling the object off the cursor, and zeroing the
            // velocity stops it from carrying momentum into the drag.
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.linearVelocity = Vector2.zero;
        }
    }

    private void OnMouseUp()
    {
        isDragging = false;
        rb.bodyType = RigidbodyType2D.Dynamic;

        // This is checked before the bin tags, so dropping an item in its matching bin never costs
        // a point.
        if (currentZoneTag == objectTypeTag)
        {
            ScoreManager.Instance.AddPoint();
            Destroy(gameObject);
        }
        else if (currentZoneTag == "Bottle" || currentZoneTag == "Can" || currentZoneTag == "Glass")
        {
            ScoreManager.Instance.RemovePoint();
            Destroy(gameObject);
        }
        else if (currentZoneTag == "Ground")
        {
            isSliding = true;
        }

        currentZoneTag = "";
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        currentZoneTag = other.tag;

        if (currentZoneTag == "Out")
        {
            if (objectTypeTag != "Garbage")
            {
                ScoreManager.Instance.RemovePoint(); // penalty
            }

            Destroy(gameObject);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        currentZoneTag = other.tag;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Clears the tag only when leaving the zone last recorded, so exiting an older overlap
        // does not erase a newer one.
        if (other.tag == currentZoneTag)
            currentZoneTag = "";
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            isSliding = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            isSliding = false;
        }
    }

    private bool AnyOtherObjectBeingDragged()
    {
        ObjectBehavior[] allObjects = FindObjectsByType<ObjectBehavior>(FindObjectsSortMode.None);
        foreach (var obj in allObjects)
        {
            if (obj != this && obj.isDragging)
                return true;
        }
        return false;
    }
}
