/*
 * Gives the rest of the program one shared entry point for sound. A single instance, reached
 * through getInstance, holds the ItselfAudio component found on the object tagged "audio" and
 * forwards each play, stop and set call to it. Effect calls pass on only while
 * Exchange.effectSound is 1, so effects are switched off by changing that static value. playBG,
 * playCanvas, stopCanvas and playInGaming skip that check, and stopEffectCommon, stopHaha,
 * setEffectCommon and setEffectCanvas forward with no guard at all.
 */
using UnityEngine;

public class AudioManagerScript {
	/// <summary>
	/// Created by the static initializer, which runs the private constructor no later than the
	/// first getInstance call. The lookup happens only once, so the object tagged "audio" with an
	/// ItselfAudio component must already be in the scene by then.
	/// </summary>
	static  AudioManagerScript am= new AudioManagerScript();
	bool isDebug;
	private AudioManagerScript(){
		if(!isDebug){
			mainAudioScript=GameObject.FindGameObjectWithTag("audio").GetComponent<ItselfAudio>();
		}
	}
	public static AudioManagerScript getInstance(){
		return am;
	}
	/// <summary>
	/// Set once in the constructor and never looked up again. ItselfAudio keeps its own object
	/// alive across scene loads, so the reference stays usable after a scene change.
	/// </summary>
	public ItselfAudio mainAudioScript;
	public void playCamera(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playCamera();
		}
	}
	public void playWin(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playWin();
		}
	}
    public void playTiny()
    {
        if (!isDebug && Exchange.effectSound == 1)
        {
            mainAudioScript.playTiny();
        }
    }
	public void playBG(bool isPlay){
		if(!isDebug){
			mainAudioScript.playBG(isPlay);
		}
	}
	public void playCanvas(int i){
		if(!isDebug){
			mainAudioScript.playCanvas(i);
		}
	}
	public void stopCanvas(){
		if(!isDebug){
			mainAudioScript.stopCanvas();
		}
	}
	public void playButton(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playButton();
		}
	}
	public void playScaleTo(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playScaleTo();
		}
	}
	public void playPenSmile(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playPenSmile();
		}
	}
	public void playFind(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playFind();
		}
	}
    public void playWrong()
    {
        if (!isDebug && Exchange.effectSound == 1)
        {
            mainAudioScript.playWrong ();
        }
    }
    public void playFly()
    {
        if (!isDebug && Exchange.effectSound == 1)
        {
            mainAudioScript.playFly ();
        }
    }
	public void playPaint(bool isPlay){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playPaint(isPlay);
		}
	}
	public void playRoleSmile(int i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playRoleSmile(i);
		}
	}
	public void playSelectColorPen(){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playSelectColorPen();
		}
	}
	public void playEffectCommon(int i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playEffectCommon(i);
		}
	}
	/// <summary>
	/// The string is passed through unchanged; ItselfAudio parses it as a 1-based index into its
	/// button clips.
	/// </summary>
	public void playCanvasButton(string i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playCanvasButton(i);
		}
	}
	public void stopEffectCommon(int i){
		mainAudioScript.stopEffectCommon(i);
	}
	public void setEffectCommon(AssetBundle bundle){
		mainAudioScript.setEffectCommon(bundle);
	}
	public void setEffectCanvas(Object[] obs){
		mainAudioScript.setEffectCanvas(obs);
	}
	public void playEffectCommonInGaming(int i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playEffectCommonInGaming(i);
		}
	}
	public void playEffectCanvasInGaming(string i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playEffectCanvasInGaming(i);
		}
	}
	public void playCanvasWinInGaming(int i){
		if(!isDebug&&Exchange.effectSound==1){
			mainAudioScript.playCanvasWinInGaming(i);
		}
	}
	public void playInGaming(bool isStart){
		if(!isDebug){
			mainAudioScript.playInGaming(isStart);
		}
	}
	public void stopHaha(){
		mainAudioScript.stopHaha();
	}
    public void playAudioClip(AudioClip ac)
    {
        if (!isDebug && Exchange.effectSound == 1)
        {
            mainAudioScript.playAudioClip(ac); 
        }
    }
}
