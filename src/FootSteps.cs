using UnityEngine;

public class FootSteps : MonoBehaviour {
    public AudioClip[] clips;
    AudioSource source;

    // Use this for initialization
    void Start () {
        source = GetComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;

    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        // Random.Range with ints excludes the max, so every clip can be picked; clips must be
        // non-empty.
        source.clip  = clips[Random.Range(0,clips.Length)];
        source.Play();
    }
}
