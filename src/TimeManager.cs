/*
 * Sets Time.timeScale each frame as a hit-stop factor times a pause factor. StartCountStopTime
 * freezes play for stopFrame frames after stopWaitTime seconds.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    int counter;
    public float stopWaitTime = 0.1f;
    public int stopFrame = 2;
    float stopTimeScale = 1;
    float pauseTime = 1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down once per Update, so the freeze lasts stopFrame frames.
        if(counter > 0){
            stopTimeScale = 0;
            counter--;
        }else{
            stopTimeScale = 1;
        }
        Time.timeScale = stopTimeScale * pauseTime;
    }

    void StartStopFrame(){
        counter = stopFrame;
    }

    public void StartCountStopTime(){
        // Invoke waits in scaled time, so the delay does not advance while paused.
        Invoke("StartStopFrame", stopWaitTime);
    }

    public void StartPause(){
        pauseTime = 0;
    }

    public void EndPause(){
        pauseTime = 1;
    }
}
