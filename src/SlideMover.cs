/*
 * Moves the player in a straight line until something solid lies just ahead, and only then accepts
 * a new arrow-key direction. Collecting Garbage raises a score kept in PlayerPrefs and shakes the
 * camera through CameraShake.Instance. Touching a Main or NextScene collider writes the score to
 * the JSON save and fades to another scene. Awake sets up the body and starts moving right, and
 * Start then loads the saved score.
 */
using UnityEngine;
using TMPro;
using Unity.Cinemachine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class SlideMover : MonoBehaviour
{
    public float moveSpeed = 5f;
    public TextMeshProUGUI scoreText;

    private Rigidbody2D rb;
    private Vector2 moveDirection = Vector2.zero;
    private bool isMoving = false;
    private int score = 0;

    private ContactFilter2D collisionFilter;

    public Animator Panel;

    void Start()
    {
        PlayerPrefs.SetInt("DEL_THE_G__SCORE", PlayerPrefs.GetInt("DEL_THE_G__SCORE", ScoreSaver.LoadScoreFromJson("DEL_THE_G__SCORE")));
        // The JSON save is copied into PlayerPrefs only when they hold no score, so this level
        // continues from the saved score and a point kept there after a quit is not lost.
        score = PlayerPrefs.GetInt("DEL_THE_G__SCORE");
        UpdateScoreText();
    }

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // With no gravity and no spin, the body moves only along the chosen direction.
        rb.gravityScale = 0;
        rb.freezeRotation = true;

        // Ignoring triggers lets the cast pass through pickups, and the layer mask from the
        // collision matrix means only layers this object collides with can stop it.
        collisionFilter.useTriggers = false;
        collisionFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        collisionFilter.useLayerMask = true;

        StartMove(Vector2.right);
    }

    void Update()
    {
        // Input is read only while stopped, so a slide cannot change direction partway.
        if (!isMoving)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow)) StartMove(Vector2.up);
            else if (Input.GetKeyDown(KeyCode.DownArrow)) StartMove(Vector2.down);
            else if (Input.GetKeyDown(KeyCode.LeftArrow)) StartMove(Vector2.left);
            else if (Input.GetKeyDown(KeyCode.RightArrow)) StartMove(Vector2.right);
        }
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            RaycastHit2D[] hits = new RaycastHit2D[1];
            float checkDistance = 0.1f;
            // Casts the body's colliders 0.1 units ahead. One hit is enough to show the way is
            // blocked, so a one-slot array suffices.
            int collisionCount = rb.Cast(moveDirection, collisionFilter, hits, checkDistance);

            if (collisionCount > 0)
            {
                StopMove();
            }
            else
            {
                rb.linearVelocity = moveDirection.normalized * moveSpeed;
            }
        }
        else
        {
            // Zeroed on every physics step while stopped, so contacts cannot leave the body
            // drifting.
            rb.linearVelocity = Vector2.zero;
        }
    }

    void StartMove(Vector2 dir)
    {
        moveDirection = dir.normalized;
        isMoving = true;
        rb.linearVelocity = moveDirection * moveSpeed;
    }

    void StopMove()
    {
        isMoving = false;
        rb.linearVelocity = Vector2.zero;
        moveDirection = Vector2.zero;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Garbage"))
        {
            Destroy(collision.gameObject);
            score++;
            PlayerPrefs.SetInt("DEL_THE_G__SCORE", score);
            // Written to disk at once so the point survives a quit before the JSON save runs.
            PlayerPrefs.Save();

            CameraShake.Instance.Shake(intensity: 0.5f, duration: 0.3f, frequency: 10f);
            UpdateScoreText();
        }

        if (collision.gameObject.CompareTag("HugeShake"))
        {
            Destroy(collision.gameObject);
            CameraShake.Instance.Shake(intensity: 1f, duration: 0.5f, frequency: 10f);
        }
    }

    IEnumerator FadeOut(string SceneName)
    {
        Panel.SetTrigger("FadeOut");
        // Gives the FadeOut animation 1.5 seconds to play before the scene changes.
        yield return new WaitForSeconds(1.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Main"))
        {
            ScoreSaver.SaveScoreToJson("DEL_THE_G__SCORE");
            StartCoroutine(FadeOut("main"));
        }
        else if (collision.gameObject.CompareTag("NextScene"))
        {
            ScoreSaver.SaveScoreToJson("DEL_THE_G__SCORE");
            StartCoroutine(FadeOut("Level_2"));
        }
    }

    void UpdateScoreText()
    {
        if (scoreText != null)
        {
            scoreText.text = "Score: " + score;
        }
    }
}
