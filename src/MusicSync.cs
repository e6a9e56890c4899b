using UnityEngine;

public class MusicSync : MonoBehaviour
{
    public AudioSource source;
    public float BPM;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Beats elapsed, with seconds taken at 44100 samples per second; e.g. 88200 samples at 120
        // BPM gives 4.
        Debug.Log((source.timeSamples / 44100f) * (BPM / 60f));
    }
}
