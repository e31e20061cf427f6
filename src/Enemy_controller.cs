using UnityEngine;

/// <summary>
/// Moves an enemy each frame: straight at linearVelocity while linearSpeed, up and down on a sine
/// while sineVertical, neither once stopTravel; it falls under gravityScaling while gravitySubject.
/// </summary>
public class Enemy_controller : MonoBehaviour
{
    public string enemyName;
    public _2dxFX_Color[] components;
    public bool dead;

    public bool sineVertical;
    public float sineAmplitude = 1f;
    public float sineFrequency = 2f;
    public bool linearSpeed;
    public Vector2 linearVelocity;
    public bool gravitySubject;
    public float gravityScaling = 1f;
    public bool stopTravel;

    private Rigidbody2D enemyRigidbody;
    private float startHeight;

    void Awake()
    {
        enemyRigidbody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        startHeight = transform.position.y;
    }

    void Update()
    {
        if (stopTravel == false)
        {
            if (linearSpeed == true)
            {
                enemyRigidbody.velocity = linearVelocity;
            }
            if (sineVertical == true)
            {
                transform.position = new Vector3(transform.position.x, startHeight + Mathf.Sin(Time.time * sineFrequency) * sineAmplitude, transform.position.z);
            }
        }
        enemyRigidbody.gravityScale = gravitySubject ? gravityScaling : 0f;
    }

    /// <summary>
    /// The hop of a killed enemy: it stops, gets an upward push of 12.5 units/s and falls under
    /// gravity scale 8.
    /// </summary>
    public void SaltinoQuandoMorto()
    {
        dead = true;
        linearSpeed = false;
        linearVelocity = new Vector2(0f, 0f);
        stopTravel = true;
        gravitySubject = true;
        gravityScaling = 8f;
        enemyRigidbody.velocity = new Vector2(0f, 0f);
        enemyRigidbody.AddForce(Vector2.up * 12.5f * enemyRigidbody.mass, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Pushes the enemy with the given force, the angle in degrees from the right.
    /// </summary>
    public void ApplyImpulse(float force, float angle)
    {
        Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
        enemyRigidbody.AddForce(direction * force * enemyRigidbody.mass, ForceMode2D.Impulse);
    }
}
