/*
 * Rides one unit above the Player-tagged object. On hitting a Traffic-tagged car it counts the hit
 * and plays a random cheer on every second hit while sound is on. It then flings the car with an
 * impulse after disabling its BoxCollider, retagging it and removing its TrafficCarScript. Child 1
 * is switched on 0.6 s after Start, and a hit switches child 0 on and then off 0.4 s later.
 */
using UnityEngine;

public class CarSmasherScript : MonoBehaviour {

	GameObject player;
	public AudioClip[] cheerClips;
	GameObject cheers;

    public static int hits = 0;

	// Use this for initialization
	void Start ()
    {
        // The field is static, so it is zeroed here; otherwise its value would carry over from the
        // previous scene load.
        hits = 0;

		player = GameObject.FindGameObjectWithTag("Player");
		cheers = GameObject.Find ("Cheers");

        Invoke("StartTurboSound", 0.6f);

    }
	
	// Update is called once per frame
	void Update ()
    {
	    transform.position=new Vector3(player.transform.position.x, player.transform.position.y + 1, player.transform.position.z);
	}

    void StartTurboSound()
    {
        transform.GetChild(1).gameObject.SetActive(true);
    }

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "Traffic")
        {

            hits++;
            if (PlayerPrefs.GetInt(MenuManager.soundKEY, 1) == 1)
            {

                if (hits % 2 == 0)
                {
                    // Integer Random.Range excludes the maximum, so index stays below
                    // cheerClips.Length.
                    int index = Random.Range(0, cheerClips.Length);
                    cheers.GetComponent<AudioSource>().clip = cheerClips[index];

                    cheers.GetComponent<AudioSource>().Play();
                }
            }

            other.gameObject.GetComponent<BoxCollider>().enabled = false;
			other.gameObject.name = "Tagged";
			other.gameObject.tag = "Tagged";
			Destroy(other.gameObject.GetComponent<TrafficCarScript>());
            transform.GetChild(0).gameObject.SetActive(true);
            other.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            other.gameObject.GetComponent<Rigidbody>().mass = 1;
            other.gameObject.GetComponent<Rigidbody>().AddForce(0f,50f,220f, ForceMode.Impulse);

            Invoke("SetExplosionFalse",0.4f);
            
        }       
    }

    void SetExplosionFalse()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void OnDisable ()
	{
	}
}
