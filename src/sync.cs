/*
 * Drives filterMat, which Start assigns to the renderer, from the live audio spectrum. Each frame
 * it averages the log level and a scaled linear level over bins 0 to 254. It flashes _Sync on loud
 * frames and sets _F and _S while the linear level is above 20.
 */
using UnityEngine;

public class sync : MonoBehaviour
{
    // Start is called before the first frame update
    private GameObject soundObject;

    private Material mat;
    private Material mat2;

    public int specStat2 = 2;
    public int specStat1 = 3;
    public int curveEnhancer = 2;

    public Material filterMat;

    private bool syncState = false;
    private float sTimer = 0f;

    private int state = 0;
    private float timer = 0;
    
    void Start()
    {
        soundObject = GameObject.Find("Music");
        Debug.Log("fs", soundObject);

       transform.GetComponent<Renderer>().material = filterMat;
       mat = transform.GetComponent<Renderer>().material; 
    }

    // Update is called once per frame
    void Update()
    {
        // get sound spectrum:
		float[] spectrum = new float[256];
		AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Blackman);

		float scale = Mathf.Log(spectrum[254]);
		float avg = spectrum[100];

		int length = 255;
		int startIndex = 0;
		float avg1 = 0f;
        float avg2 = 0f;
		for (int i = startIndex; i < startIndex + length; i++)
		{
			avg1 += Mathf.Log(spectrum[i]);
            avg2 += spectrum[i]*10000;
		}
		avg1 /= length;
        avg2 /= length;
        Debug.Log(" soundTimesamples: " + soundObject.GetComponent<AudioSource>().timeSamples.ToString() + " time : " + soundObject.GetComponent<AudioSource>().time.ToString()); 
        Debug.Log("Avg1: " + avg1.ToString() + " Avg2: " + avg2.ToString());
        
        // A pulse starts when the log average passes -9 and holds _Sync at 0.9 until more than
        // 0.05 s has passed; _Sync is 0.3 between pulses.
        if (avg1 > -9f && !syncState){
            syncState = true;
        }

        if (syncState){
            sTimer += Time.deltaTime;
            mat.SetFloat("_Sync", 0.9f);
            if (sTimer > 0.05f){
                sTimer = 0f;
                syncState = false;
            }
        }
        else{
            mat.SetFloat("_Sync", 0.3f);
        }
        // divisor takes the sine of the sample position and divisor2 the sine of the time in
        // seconds, so they span 10 to 30 and 10 to 50. For example, avg2 of 30 with divisor 15
        // gives _F of 2.
        float t = soundObject.GetComponent<AudioSource>().timeSamples;
        float divisor = 20f + 10f*Mathf.Sin(t);
        t = soundObject.GetComponent<AudioSource>().time;
        float divisor2 = 30f + 20f*Mathf.Sin(t);

        if (avg2 > 20f){
            mat.SetFloat("_F", avg2 / divisor);
            mat.SetFloat("_S", Mathf.Abs(avg1/divisor2));
        }
        else {
            mat.SetFloat("_F", 0f);
            mat.SetFloat("_S", 0f);
        }
    }
}
