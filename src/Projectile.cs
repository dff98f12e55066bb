/*
 * Moves a bullet in a straight line at speed along direction and destroys it after 5 s. It hits
 * the player once: when the toad stands on row grid_y and is closer than damageDistance measured
 * in x and y, one point of damage is applied and the bullet is removed.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    private ToadMovement toad;
    public Vector3 direction;
    public float speed = 3f;
    public float damageDistance = 0.5f;
    private PlayerStats playerStats;
    public int grid_y;

	// Use this for initialization
	void Start () {
        Destroy(gameObject, 5f);
        toad = FindObjectOfType<ToadMovement>();
        playerStats = Camera.main.GetComponent<PlayerStats>();
	}
	
	// Update is called once per frame
	void Update () {
        transform.position += speed * Time.deltaTime * direction;

        // Converting to Vector2 drops z, so depth differences never stop a hit.
        if(toad.GetCurrentCell().grid_y == grid_y && Vector2.Distance(transform.position, toad.transform.position) < damageDistance) {
            playerStats.ReceiveDamage();
            Destroy(gameObject);
        }
	}
}
