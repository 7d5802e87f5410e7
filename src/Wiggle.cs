/*
 * Jitters an object around its local starting position with Perlin noise. Each axis samples noise
 * at the object's world coordinate and a time offset by random seeds, centred to about ±0.5 and
 * scaled by wiggleAmount. OnEnable recaptures the origin, so a re-enabled object wiggles around
 * where it now sits. Time comes from realtimeSinceStartup, so timeScale does not slow it.
 */
using UnityEngine;

public class Wiggle : MonoBehaviour {

    public Vector3 wiggleAmount = new Vector3(.5f, .2f, .5f);
    public float speed = .2f;
    private float seed1;
    private float seed2;
    private Vector3 m_origin;

	// Use this for initialization
	void Start () {
        seed1 = Random.Range(0, 100000);
        seed2 = Random.Range(0, 100000);
        m_origin = transform.localPosition;
	}
    void OnEnable()
    {
        m_origin = transform.localPosition;
    }
	// Update is called once per frame
	void Update () {
        var t = Time.realtimeSinceStartup * speed;
        var x = Mathf.PerlinNoise(transform.position.x, t + seed1) - .5f;
        var y = Mathf.PerlinNoise(transform.position.y, t + seed2) - .5f;
        var z = Mathf.PerlinNoise(transform.position.z, t + seed1 + seed2) - .5f;
        transform.localPosition = m_origin + Vector3.Scale(new Vector3(x, y, z), wiggleAmount);
    }
}
