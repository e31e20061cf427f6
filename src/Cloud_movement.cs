/*
 * Drifts a cloud left at a random per-frame speed. Once the cloud is six units behind the sailor,
 * it respawns 16 to 25 units ahead at a random height between minHeight and maxHeight, with a new
 * speed.
 */
using UnityEngine;

public class Cloud_movement : MonoBehaviour {

    private GameObject sailor;

	public float minHeight;
    public float maxHeight;


    private float speed;

    // Use this for initialization
    void Start () {
        sailor = GameObject.Find("sailor");
        speed = Random.Range(0.005f, 0.01f);
    }
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector2.left*speed);
        if (transform.position.x <= sailor.transform.position.x - 6)
        {
            transform.position = new Vector3(sailor.transform.position.x + Random.Range(16f, 25f), Random.Range(minHeight, maxHeight), 0);
            speed = Random.Range(0.005f, 0.01f);
        }
    }
}
