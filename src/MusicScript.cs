/*
 * Plays the AudioSource on its object and keeps one such object alive across scene loads. Awake
 * keeps the first instance as the static one and destroys the GameObject of any later copy.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class MusicScript : MonoBehaviour
{

	public AudioSource audioData;

	private static MusicScript instance;

	public static MusicScript GetInstance(){
		return instance;
	}

	void Awake(){

		Debug.Log("AWAKE!!!");
		if (instance != null && instance != this){
			GameObject.Destroy(this.gameObject);
			Debug.Log(" DESTORY ");
		}
		else {
			Debug.Log("  DONT DESTROY DESTORY ");
			instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		audioData = GetComponent<AudioSource>();
		audioData.Play();
	}
	
	// Update is called once per frame
	void Update () {

			// Each frame draws four debug-line curves of the spectrum, plotting magnitude or its
			// log against bin index or its log. The curves are set apart by y offsets of ±10 and
			// by z. Escape quits.
			float[] spectrum = new float[256];
		AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

		for (int i = 1; i < spectrum.Length - 1; i++){
			Debug.DrawLine(
				new Vector3(i-1, spectrum[i]+ 10, 0),
				new Vector3(i, spectrum[i + 1] + 10, 0),
				Color.red
			);

			Debug.DrawLine(
				new Vector3((i-1), Mathf.Log(spectrum[i - 1]) + 10, 2),
				new Vector3( (i), Mathf.Log(spectrum[i]) + 10, 2),
				Color.cyan
			);

			Debug.DrawLine(
				new Vector3(Mathf.Log(i- 1), spectrum[i - 1] - 10, 1),
				new Vector3(Mathf.Log(i), spectrum[i] - 10, 1),
				Color.green
			);

			Debug.DrawLine(
				new Vector3(Mathf.Log(i - 1), Mathf.Log(spectrum[i - 1]), 3),
				new Vector3(Mathf.Log(i), Mathf.Log(spectrum[i]), 3),
				Color.blue
			);
		}

		if (Input.GetKey("escape")){
			Application.Quit();
		}
	}
}
