/*
 * Shows a splash while the ad step runs, then hands control to panelMain. init takes the key
 * receiver (Escape is ignored), passes vTop's screen y to ADControl.setGameReady, starts MainJson
 * and runs a 5 s tween of c1 and c2. On FAILED the splash stays at least 2 s from the start, and
 * on CLOSE it ends at once. Ending sends onReady to panelMain and destroys this object.
 */
using UnityEngine;
using DG.Tweening;

public class PanelSplash : MonoBehaviour {
    public GameObject vTop;
    public GameObject down;
    public GameObject panelMain;
    public GameObject c1;
    public GameObject c2;
    
    private float StartTime;

    private void Start(){
        init();
    }

    private void onKeyCode(KeyCode kc){
        if(kc==KeyCode.Escape){
            
        }
    }

    private void init(){
        keyMonitor.getInstance().CurrentReceiver=gameObject;

        down.transform.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();

        Vector3 v3 = Camera.main.WorldToScreenPoint(vTop.transform.position);
        StartTime=Time.time;
        ADControl.getInstance().setGameReady((int)v3.y,delegate(ADSTATE ads){
            if(ads==ADSTATE.SHOW){
                return;
            }
            else if(ads==ADSTATE.FAILED){
                // The Z tween covers the rest of the 2 s: a failure after 0.5 s waits 1.5 s more
                // before handing over.
                float passTime=Time.time-StartTime;
                if(passTime>=2f){
                    panelMain.SendMessage("onReady");
                    Destroy(gameObject);
                }
                else{
                    transform.DOLocalMoveZ(-5,2f-passTime).OnComplete(delegate{
                        panelMain.SendMessage("onReady");
                        Destroy(gameObject);
                    });
                }
            }
            else if(ads==ADSTATE.CLOSE){
                panelMain.SendMessage("onReady");
                Destroy(gameObject);
            }
        });

        MainJson.getInstance().init();

        c1.transform.DOLocalMoveX(2.48f,5f).SetEase(Ease.InOutQuad);
        c2.transform.DOLocalMoveX(-3.42f,5f).SetEase(Ease.InOutQuad);
    }
}
