/*
 * Plays a timed sequence of shader effects on this object's renderer, driven by the playback time
 * in seconds of the AudioSource on the object named Music. Each frame Update reads the spectrum
 * and the time, swaps materials at fixed times, then sends beat and level pulses to whichever
 * material current_mat holds. Pulses start on a threshold and are held by short timers, so one
 * loud frame lights the shader for several frames.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{
    [Header("Demo Materials")]
    [Tooltip("Material for part1, tunnel and muscle man")]
    public Material part1Material;
    public Material part2Material;
    public Material creditsMaterial;
    public Material dotsMaterial;
    public Material colorsMaterial;
    public Material lensMaterial;
    public Material wobbleMaterial;
    public Material realityMaterial;
    public Material sandMaterial;
    public Material filterMaterial;

    public Texture realityTex;
    public Texture sandTex;
    public Texture tex1;
    public Texture tex2;
    public Texture tex3;
    public Texture catTex;
    public Texture duckTex;
    public Texture creditsTex;
    public Texture dotsTex;
    public Texture filterTex;

    private GameObject musicObject;

    private AudioSource audioSource;

    private bool debug = false;

    /// <summary>
    /// Re-read after every material assignment so that later SetFloat and SetInt calls reach the
    /// newly assigned material.
    /// </summary>
    private Material current_mat;

    /// <summary>
    /// Each switch checks the previous value, so parts are passed in order and never go back,
    /// though a large jump in time can pass several in one frame.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// syncState and syncTimer form a pulse that is set when the log level crosses -9 and cleared
    /// once more than 0.25 s has accumulated.
    /// </summary>
    private bool syncState = false;
    private float syncTimer = 0f;
    private float[] get_spectrum_data()
    {
        float[] retVal = {0f,0f};
        float[] spectrum = new float[256];
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Blackman);

        // Averages bins 0 to 254, leaving out the last of the 256 bins. A bin of exactly zero
        // makes Mathf.Log return negative infinity, which pulls avg1 to negative infinity for that
        // frame.
        int length = 255;
        int startIndex = 0;
        float avg1 = 0f;
        float avg2 = 0f;

        for (int i = startIndex; i < startIndex + length; i++)
        {
            avg1 += Mathf.Log(spectrum[i]);
            avg2 += spectrum[i] * 10000;
        }
        avg1 /= length;
        avg2 /= length;
        if (debug){
        Debug.Log("Avg1: " + avg1.ToString() + " Avg2: " + avg2.ToString());
        }

        // First value is the average log level, which Update reads as avg1; the second is one low
        // bin scaled by 2000, which Update reads as avg2.
        retVal[1] = spectrum[6] * 2000;
        retVal[0] = avg1;
        return retVal;
    }

    private float[] get_music_time_data()
    {
        float[] retVal = {0f,0f};
        float time1 = audioSource.timeSamples;
        float time2 = audioSource.time;
        if (debug){
        Debug.Log("Timesamples: " + time1.ToString() + " Time: " + time2.ToString());
        }

        retVal[0] = time1;
        retVal[1] = time2;
        return retVal;
    }

    /// <summary>
    /// These are music times in seconds at which parts change, not lengths. part2_duration also
    /// drives the coordinate change 17 s earlier, at 43 s.
    /// </summary>
    private float part1_duration = 30f;
    private float part2_duration = 60f;
    private float part3_duration = 74f;
    private float part4_duration = 92f;
    private float part5_duration = 103f;
    private float part6_duration = 125;
    private float part7_duration = 141f;
    private float part8_duration = 160f;
    private float part9_duration = 173f;

    private Vector3 lensDir = new Vector3(-0.5f, -0.7f, 0f);
    private Vector3 lensPos = new Vector3(0.2f, -0.1f, 0f);
    private float lensXMax = 0.6f;
    private float lensXMin = -0.6f;
    private float lensYMax = 0.2f;
    private float lensYMin = -0.2f;

    /// <summary>
    /// Moves the lens point within a box of ±0.6 by ±0.2. Because each bounce also subtracts 0.2,
    /// the speeds alternate: x goes from -0.5 to 0.3 (0.5 - 0.2), then back to -0.5 (-0.3 - 0.2); y
    /// alternates between -0.7 and 0.5.
    /// </summary>
    private void updateLensPos()
    {
        lensPos += lensDir * Time.deltaTime;

        if (lensPos.x <= lensXMin && lensDir.x < 0f || lensPos.x >= lensXMax && lensDir.x > 0f)
        {
            // On each wall hit the direction along that axis turns back, less 0.2, and the extra
            // step moves the point back; it turns only while it heads out.
            lensDir = new Vector3(-lensDir.x - 0.2f, lensDir.y, 0f);
            lensPos += lensDir * Time.deltaTime;
        }

        if (lensPos.y <= lensYMin && lensDir.y < 0f || lensPos.y >= lensYMax && lensDir.y > 0f)
        {
            lensDir = new Vector3(lensDir.x, -lensDir.y - 0.2f, 0f);
            lensPos += lensDir * Time.deltaTime;
        }
        current_mat.SetVector("_LensPos", lensPos);
    }

    /// <summary>
    /// counter counts synced frames once ukkoNoise is on. Noise is raised after more than 10 such
    /// frames and reset to 0.01 on the first unsynced frame after the count passes 14.
    /// </summary>
    private int counter = 0;
    private bool ukkoNoise = false;
    private float avgTimer = 0f;
    /// <summary>
    /// Starts true, so _F and _S are sent from the first frame for up to 0.05 s even without a loud
    /// low bin.
    /// </summary>
    private bool avgState = true;
    private float avgTimeDuration = 0.05f;
    private float lensTimer = 0f;

    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = false;
        musicObject = GameObject.Find("Music");
        this.audioSource = musicObject.GetComponent<AudioSource>();

        transform.GetComponent<Renderer>().material = part1Material;
        current_mat = transform.GetComponent<Renderer>().material;
        current_mat.SetFloat("_Amount", 0f);
        current_mat.SetInt("_ShowMan", 0);
        current_mat.SetInt("_TexState", 0);
        current_mat.SetInt("_CoordState", 0);
        current_mat.SetTexture("_MainTex", tex1);
        current_mat.SetTexture("_MainTex2", tex3);
    }

    // Update is called once per frame
    void Update()
    {
        float[] mdata = get_spectrum_data();
        float avg1 = mdata[0];
        float avg2 = mdata[1];
        float[] time = get_music_time_data();

        if (state == 0){
            audioSource.volume = time[1] * 0.5f;
        }
       
        float t = time[1];
        // divisor swings from 10 to 30 and divisor2 from 10 to 50, so the strength of _F and _S
        // rises and falls as the track plays.
        float divisor = 20f + 10f * Mathf.Sin(t);
        float divisor2 = 30f + 20f * Mathf.Sin(t);
       
        //CHANGE PARTS
        if (state == 0 && time[1] > part2_duration - 17){
            
            // Applies from 43 s until the switch at 60 s; after 60 s the shared block below sets
            // _CoordState to 1.
            current_mat.SetInt("_CoordState", 2);
        }

        // Part switches run before the shared parameter block, so a newly assigned material gets
        // _ShowMan, _TexState and the pulses in the same frame.
        if (state == 0 && time[1] > part2_duration){
            state++;
            transform.GetComponent<Renderer>().material = dotsMaterial;
            current_mat = transform.GetComponent<Renderer>().material;
            current_mat.SetTexture("_MainTex", dotsTex);
        }

        if (state == 1 && time[1] > part3_duration){
            state++;
            transform.GetComponent<Renderer>().material = sandMaterial;
            current_mat = transform.GetComponent<Renderer>().material;
            current_mat.SetTexture("_MainTex", sandTex);
        }

        if (state == 2 && time[1] > part4_duration){
            state++;
            transform.GetComponent<Renderer>().material = creditsMaterial;
            current_mat = transform.GetComponent<Renderer>().material;
            current_mat.SetTexture("_MainTex", creditsTex);
        }
        if (state == 3 && time[1] > part5_duration){
            state++;
            transform.GetComponent<Renderer>().material = realityMaterial;
            current_mat = transform.GetComponent<Renderer>().material;
            current_mat.SetTexture("_MainTex", realityTex);
        }

        // lensTimer grows only in state 4, which begins after 103 s, so the lens appears about 9 s
        // later, near 112 s.
        if (state == 4) {
            updateLensPos();
            lensTimer += Time.deltaTime;
            if (lensTimer < 9f){
                current_mat.SetInt("_ShowLens", 0);
            } else {
                current_mat.SetInt("_ShowLens", 1);
            }
           
        }

        if (state == 4 && time[1] > part6_duration){
            state ++;
            transform.GetComponent<Renderer>().material = wobbleMaterial;
            current_mat = transform.GetComponent<Renderer>().material;

        }

        if (state == 5 && time[1] > part7_duration){
            state ++;
            transform.GetComponent<Renderer>().material = part1Material;
            current_mat = transform.GetComponent<Renderer>().material;
            current_mat.SetFloat("_Amount", 1f);
            current_mat.SetTexture("_MainTex", tex2);
            current_mat.SetTexture("_MainTex2", tex3);
        }
        if (state == 6 && time[1] > part8_duration){
            state ++;
            transform.GetComponent<Renderer>().material = colorsMaterial;
            current_mat = transform.GetComponent<Renderer>().material; 
        }

        if (state == 7 && time[1] > part9_duration){
            state ++;
            transform.GetComponent<Renderer>().material = filterMaterial;
            current_mat = transform.GetComponent<Renderer>().material; 
            current_mat.SetFloat("_Amount", 1f);
            current_mat.SetTexture("_MainTex", filterTex);
        }


        if (state >= 0){
        if (time[1] > 15f){
            current_mat.SetInt("_ShowMan", 1);
        }
        if (time[1] > part1_duration){
            current_mat.SetInt("_TexState", 1);
        }
        if (time[1] > part2_duration){
            current_mat.SetInt("_TexState", 2);
            current_mat.SetInt("_CoordState", 1);
        }
        if (time[1] > part1_duration){
            ukkoNoise = true;
        }
        else {
            ukkoNoise = false;
        }
        //add bouncing noise to ukko 

        if (avg1 > -9f && !syncState){
            syncState = true;
        }

        // While the pulse runs, _Sync holds 0.5 until more than 0.25 s of frame time has passed. A
        // new pulse can start on the next frame if the level is still high.
        if (syncState){
            if (ukkoNoise){
                counter ++;
                if (counter > 10){
                    current_mat.SetFloat("_Noise", 0.01f + Mathf.Abs(Mathf.Sin(t*2) * 0.2f));
                }
            }
            syncTimer += Time.deltaTime;
            
            current_mat.SetFloat("_Sync", 0.5f);
            if (syncTimer > 0.25f){
                syncTimer = 0f;
                syncState = false;
            }
        }
        else{
            if (counter > 14){
                counter = 0;
                current_mat.SetFloat("_Noise", 0.01f);
                }
			current_mat.SetFloat("_Sync", 0f);
        }


        // Here avg2 is bin 6 times 2000, so a bin value above 0.01 opens a 0.05 s window.
        if (avg2 > 20f && !avgState){
            avgState = true;
        }

        if (avgState){

            // For example, avg2 of 40 when sin(t) is 0 gives divisor 20 and _F of 2.
            current_mat.SetFloat("_F", avg2 / divisor);
            current_mat.SetFloat("_S", Mathf.Abs(avg1/divisor2));
            avgTimer += Time.deltaTime;
            if (avgTimer > avgTimeDuration){
                avgTimer = 0f;
                avgState = false;
            }
        }
            else {
                current_mat.SetFloat("_F", 0f);
            current_mat.SetFloat("_S", 0f);
            }

        }

        // Fade-in: time times 0.3, clamped, gives 0.6 at two seconds and 1 from about 3.33 s.
        // After 4 s this stops and _Amount keeps its last value.
        if ( state == 0 && time[1] < 4f){
                    float amount = Mathf.Clamp01(time[1]*0.3f);
                    current_mat.SetFloat("_Amount",amount);
                } 
        

        // Fade-out: _Amount falls by 0.5 per second after 190 s, reaching 0.5 at 191 s and 0 at
        // 192 s, just before the quit below.
        if (time[1] > 190f){
                    float amount = Mathf.Clamp01(1f - (time[1] - 190f) * 0.5f);
                    current_mat.SetFloat("_Amount",amount);
                } 

        if (time[1] > 192f){
            Application.Quit();
        }

        Debug.Log(" time: " + time[1].ToString());

    }

}
