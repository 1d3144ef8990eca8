/*
 * Keeps a beat clock on the audio DSP time and exposes it through static flags that other code
 * polls. Start derives the beat period from bpm, schedules the first beat one period ahead and
 * starts playback. Each FixedUpdate then opens a hit window around every beat, marks the exact
 * crossing and the half beats, and tints the notify image to match. The getters read this shared
 * static state and report false while the music is stopped, except getBeat in easy mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;
    [SerializeField]
    private Image notify;
    public static AudioSource theMusic;
    static bool easyMode;
    void Awake()
    {
        
    }


    // Use this for initialization
    void Start()
    {
        theMusic = GetComponent<AudioSource>();
        trueBeat = false;
        beat = false;
        instance = this;
        // These are the beat and half-beat periods: at 120 bpm they are 0.5 s and 0.25 s.
        bpmInSeconds = 60f / bpm;
        halfBpmInSeconds = 30f / bpm;
        nextTime = (float)AudioSettings.dspTime + bpmInSeconds;
        nextHalfTime = (float)AudioSettings.dspTime + halfBpmInSeconds;
        lastBeatTime = nextTime;
        theMusic.Play();
    }
    public float bpm;
    static float bpmInSeconds;
    static float halfBpmInSeconds;
    private float nextTime;
    static bool trueBeat;
    static bool trueHalfBeat;
    private float nextHalfTime;
    static bool beat;
    static bool beatEnd;
    float lastBeatTime;
    public static float getbpmInSeconds()
    {
        return bpmInSeconds;
    }
    public void SetEasyMode(){
        print("easy mode set! "+ easyMode.ToString());
        easyMode = !easyMode;
    }
    public static bool getTrueBeat()
    {
        return (theMusic.isPlaying && trueBeat);
    }
    public static bool getBeat()
    {
        // Easy mode skips both the window and the playing check.
        if (easyMode)
        {
            return true;
        }
        return (theMusic.isPlaying && beat);
    }
    public static bool getHalfBeat()
    {
        return (theMusic.isPlaying && trueHalfBeat);
    }
    void FixedUpdate()
    {
        // Half beats have no window, so the flag is true only on the step that passes the mark,
        // which then moves on by one half period.
        if (AudioSettings.dspTime > nextHalfTime)
        {
            trueHalfBeat = true;
            nextHalfTime += halfBpmInSeconds;
        }
        else
        {
            trueHalfBeat = false;
        }
        // With nextTime at 10.0, a dspTime of 9.86 opens the window. At 10.01 the inner branch
        // marks trueBeat and moves nextTime to 10.5.
        if (AudioSettings.dspTime + .15 >= nextTime)
        {
            notify.color = new Color32(0, 255, 255, 100);
            beat = true;
            beatEnd = false;
            // Only once the DSP clock reaches the beat is it advanced; lastBeatTime keeps that time
            // so the window stays open 0.15 s after it.
            if (AudioSettings.dspTime >= nextTime)
            {
                trueBeat = true;
                beatEnd = false;
                lastBeatTime = nextTime;
                nextTime += bpmInSeconds;
                notify.color = new Color32(255, 0, 0, 100);
            }
        }
        else if (AudioSettings.dspTime - .15 <= lastBeatTime && AudioSettings.dspTime > lastBeatTime)
        {

            // Inside the 0.15 s after the last beat, beat stays true but trueBeat drops, so
            // trueBeat lasts a single fixed step.
            notify.color = new Color32(0, 255, 255, 100);
            beat = true;
            trueBeat = false;
        }
        else
        {
            beatEnd = false;
            trueBeat = false;
            beat = false;
            notify.color = new Color32(255, 255, 255, 50);
        }
    }
}
