/*
 * Plays sound effects and music from one object kept alive across scene loads. Each one-shot
 * effect gets a fresh AudioSource component, and a coroutine destroys it once the clip has had
 * time to finish, so overlapping plays do not cut each other off. Background music and painting
 * use fixed sources. In-game voice lines share GamingSource, and DOTween tweens on the transform
 * time the idle laughter that follows: after each clip, playHaha waits eight seconds, then
 * hahaLoop plays a random laugh and schedules the next wait, until DOKill stops the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ItselfAudio : MonoBehaviour {

		[Header("program needed AudioSource")]
	public AudioSource m_AudioBG;
	public AudioSource m_AudioPaint;
	[Space(10)]
	[Header("AudioSource for Inspector")]
	public AudioClip cameraC;
	public AudioClip win;
	public AudioClip buttonPress;
	public AudioClip scaleTo;
	public AudioClip penSmile1;
	public AudioClip penSmile2;
	public AudioClip penSmile3;
	public AudioClip role1Smile;
	public AudioClip role2Smile;
	public AudioClip find;
	public AudioClip pen1;
	public AudioClip pen2;
	public AudioClip pen3;
    public AudioClip tiny;
    public AudioClip wrong;
    public AudioClip fly;
	[Space(10)]
	[Header("AudioSources in array")]
	public AudioClip[] haha;
	public AudioClip[] canvasButton;
	public AudioClip[] effects;
	public AudioClip[] bg;

	private AudioSource bgCanvas;
	public AudioSource GamingSource;

	private Dictionary<string, AudioClip> effectDictionary = new Dictionary<string,AudioClip>();
	private Dictionary<int, AudioSource> effectCommonDIC = new Dictionary<int,AudioSource>();
	private Dictionary<string, AudioSource> effectCanvasDIC = new Dictionary<string, AudioSource>();


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	IEnumerator waitToDestroy(AudioSource au){
		yield return new WaitForSeconds(au.clip.length);
		Destroy(au);
	}
	/// <summary>
	/// Waits the clip length plus the start delay, so a source played with PlayDelayed is not
	/// destroyed before its clip ends.
	/// </summary>
	IEnumerator waitToDestroyAdd(AudioSource au,float t){
		yield return new WaitForSeconds(au.clip.length+t);
		Destroy(au);
	}
	/// <summary>
	/// Removes the entry only if it still holds this source. If the effect was stopped and started
	/// again meanwhile, the key now points at a newer source that must stay registered.
	/// </summary>
	IEnumerator waitToDestroyEffectCommon(AudioSource au,int i){
		yield return new WaitForSeconds(au.clip.length);
		if(effectCommonDIC.ContainsValue(au)){
		effectCommonDIC.Remove(i);
		}
		Destroy(au);
	}
	IEnumerator waitToDestroyEffectCanvas(AudioSource au,string str){
		yield return new WaitForSeconds(au.clip.length);
		if(effectCanvasDIC.ContainsValue(au)){
			effectCanvasDIC.Remove(str);
		}
		Destroy(au);
	}
    public void playTiny()
    {
        AudioSource au = gameObject.AddComponent<AudioSource>();
        au.reverbZoneMix = 0;
        au.clip = tiny;
        au.Play();
        StartCoroutine(waitToDestroy(au));
    }
    public void playWrong()
    {
        AudioSource au = gameObject.AddComponent<AudioSource>();
        au.reverbZoneMix = 0;
        au.clip = wrong;
        au.Play();
        StartCoroutine(waitToDestroy(au));
    }
    public void playFly()
    {
        AudioSource au = gameObject.AddComponent<AudioSource>();
        au.reverbZoneMix = 0;
        au.clip = fly;
        au.Play();
        StartCoroutine(waitToDestroy(au));
    }
	public void playCamera(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = cameraC;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playWin(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = win;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playButton(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = buttonPress;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playScaleTo(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = scaleTo;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playFind(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = find;
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playPenSmile(){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		// Random.Range with integers excludes the upper bound, so d is 1, 2 or 3 and one of the
		// three clips is always chosen.
		int d = Random.Range(1,4);
		if(d==1){
			au.clip=penSmile1;
		}if(d==2){
			au.clip=penSmile2;
		}if(d==3){
			au.clip = penSmile3;
		}
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playBG(bool isPlay){
		if(isPlay){
			if(!m_AudioBG.isPlaying){
				m_AudioBG.Play();
			}
		}else{
			m_AudioBG.Stop();
		}
	}
	public void playCanvas(int i){

		// The looping source is created on first use and then reused, so stopCanvas needs
		// playCanvas to have run at least once.
		if(bgCanvas == null){
			bgCanvas = gameObject.AddComponent<AudioSource>();
		}
		bgCanvas.loop = true;
		i = 3;
		bgCanvas.clip = bg[i-1];
		bgCanvas.volume = 0.45f;
		bgCanvas.Play();
	}
	public void stopCanvas(){
		bgCanvas.Stop();
	}
	public void playPaint(bool isPlay){
		if(isPlay){
			m_AudioPaint.loop = true;

			m_AudioPaint.Play();
		}else{
			// Clearing loop instead of calling Stop lets the current pass of the paint sound
			// finish before it goes quiet.
			m_AudioPaint.loop = false;
		}
	}
	public void playRoleSmile(int i){
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		if(i==1){
			au.clip=role1Smile;
		}else{
			au.clip=role2Smile;
		}
		au.Play();
		StartCoroutine(waitToDestroy(au));
	}
	public void playSelectColorPen(){

		// Gives the three pen clips the delays 0, 0.25 and 0.15 in random order by drawing without
		// replacement. For example, d = 1 takes 0.25 for pen1 and leaves [0, 0.15]; d = 0 then
		// gives pen2 a delay of 0, and pen3 gets the last value, 0.15.
		List<float> delayX =new List<float>();
		delayX.Add(0);
		delayX.Add(0.25f);
		delayX.Add(0.15f);
		int d = 0;
		float del = 0;
		d = Random.Range(0,3);
		del = delayX[d];
		delayX.RemoveAt(d);
		AudioSource au1 = gameObject.AddComponent<AudioSource>();
		au1.reverbZoneMix = 0;
		au1.clip=pen1;
		au1.PlayDelayed(del);
		StartCoroutine(waitToDestroyAdd(au1,del));

		d = Random.Range(0,2);
		del = delayX[d];
		delayX.RemoveAt(d);
		AudioSource au2 = gameObject.AddComponent<AudioSource>();
		au2.reverbZoneMix = 0;
		au2.clip=pen2;
		au2.PlayDelayed(del);
		StartCoroutine(waitToDestroyAdd(au2,del));

		d = 0;
		del = delayX[d];
		delayX.RemoveAt(d);
		AudioSource au3 = gameObject.AddComponent<AudioSource>();
		au3.reverbZoneMix = 0;
		au3.clip=pen3;
		au3.PlayDelayed(del);
		StartCoroutine(waitToDestroyAdd(au3,del));

		delayX.Clear();
		delayX = null;
	}
	public void playEffectCommon(int i){
		// A call for an effect number that is still playing is ignored. The entry disappears when
		// the clip ends or when stopEffectCommon runs.
		if(effectCommonDIC.ContainsKey(i)){
			return ;
		}
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		effectCommonDIC.Add(i,au);
		au.clip = effects[i-1];
		au.Play();
		StartCoroutine(waitToDestroyEffectCommon(au,i));

	}
	public void playCanvasButton(string i){
		// i is a 1-based index: "3" plays canvasButton[2], and numbers above the array length
		// return without sound. int.Parse throws on text that is not a whole number.
		if(int.Parse(i)>canvasButton.Length){
			return ;
		}
		AudioSource au = gameObject.AddComponent<AudioSource>();
		au.reverbZoneMix = 0;
		au.clip = canvasButton[int.Parse(i)-1];
		au.Play();
		StartCoroutine(waitToDestroy(au));
		
	}
	public void stopEffectCommon(int i){
		if(effectCommonDIC.ContainsKey(i)){
			Destroy(effectCommonDIC[i]);
			effectCommonDIC.Remove(i);

		}
	}
	public void setEffectCommon(AssetBundle bundle){
		// Fills fixed slots by asset name, so effects needs at least five elements, canvasButton
		// twelve and haha six, all sized in the Inspector. A missing asset, or one that is not an
		// AudioClip, leaves null in its slot.
		effects[0] = bundle.LoadAsset("1") as AudioClip;
		effects[1] = bundle.LoadAsset("2") as AudioClip;
		effects[2] = bundle.LoadAsset("back") as AudioClip;
		effects[3] = bundle.LoadAsset("normal") as AudioClip;
		effects[4] = bundle.LoadAsset("eraser") as AudioClip;
		for(int i=1;i<=12;++i){
			canvasButton[i-1] = bundle.LoadAsset("canvas"+i) as AudioClip;
		}
		for(int i=1;i<=6;i++){
			haha[i-1]=bundle.LoadAsset("haha"+i)as AudioClip;
		}
	}
	public void setEffectCanvas(Object[] obs){
		// The dictionary is rebuilt from scratch, keyed by asset name. Null input leaves it empty,
		// and two assets with the same name make Dictionary.Add throw.
		effectDictionary.Clear();
		if(obs!=null){
			for(int i=0;i<obs.Length;i++){
				AudioClip ac = obs[i] as AudioClip;
				effectDictionary.Add(obs[i].name,ac);
			}
			
		}
	}
	public void playEffectCommonInGaming(int i){
		// DOKill cancels any pending laugh timer, so only one tween chain drives GamingSource. The
		// z-scale tween to 1 serves as a timer that calls playHaha once the clip length has
		// passed.
		transform.DOKill();
		if(GamingSource.isPlaying){
			GamingSource.Stop();
		}
		GamingSource.clip = effects[i-1];
		GamingSource.Play();
		transform.DOScaleZ(1,GamingSource.clip.length).OnComplete(delegate{
			playHaha();
		});
	}
	public void playEffectCanvasInGaming(string str){
		transform.DOKill();
		if(GamingSource.isPlaying){
			GamingSource.Stop();
		}
        // With no canvas clips loaded, nothing plays and the laugh cycle still starts after one
        // second. Otherwise str must be a loaded name, or the lookup throws.
        if (effectDictionary.Count > 0)
        {
            GamingSource.clip = effectDictionary[str];
            GamingSource.Play();
            transform.DOScaleZ(1, GamingSource.clip.length).OnComplete(delegate
            {
                playHaha();
            });
        }
        else
        {

            transform.DOScaleZ(1, 1f).OnComplete(delegate
            {
                playHaha();
            });
        }
	}
	public void playCanvasWinInGaming(int i){
		transform.DOKill();
		if(GamingSource.isPlaying){
			GamingSource.Stop();
		}
		// Keys are built as "win" plus the number, so i = 2 looks up the clip named win2.
		GamingSource.clip = effectDictionary["win"+i];
		GamingSource.Play();
		transform.DOScaleZ(1,GamingSource.clip.length).OnComplete(delegate{
			playHaha();
		});
	}
	public void hahaLoop(){
		// While another clip is still playing, the laugh is skipped and the eight-second wait
		// starts again.
		if(!GamingSource.isPlaying){
			GamingSource.clip = haha[Random.Range(0,6)];
			GamingSource.loop = false;
			GamingSource.Play();
			transform.DOScaleZ(1,GamingSource.clip.length).OnComplete(delegate{
				playHaha();
			});
		}else{
			playHaha();
		}
	}
	public void playHaha(){
		transform.DOKill();
		transform.DOScaleZ(1,8).OnStepComplete(delegate{
			hahaLoop();				
		});

	}
	/// <summary>
	/// false stops the chain and clears the clip, while stopHaha only stops and leaves the clip
	/// assigned.
	/// </summary>
	public void playInGaming(bool isStart){
		if(isStart){
			playHaha();
		}else{
			transform.DOKill();
			GamingSource.Stop();
			GamingSource.clip = null;
		}
	}
	public void stopHaha(){
		transform.DOKill();
		GamingSource.Stop();
	}
    public void playAudioClip(AudioClip ac)
    {
		GamingSource.Stop();
		GamingSource.clip = ac;
		GamingSource.loop = false;
		GamingSource.Play();
        transform.DOScaleZ(1, GamingSource.clip.length).OnComplete(delegate
        {
            playHaha();
        });
    }
}
