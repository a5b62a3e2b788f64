/*
 * Drives a settings panel with two pages: an item list (page 1) and a sex and age picker (page 2).
 * initDelegate must be called first; it stores fromWhere, makes this object the key receiver and
 * keeps the callback. With "firstStart" only the picker is shown, and the panel closes itself once
 * both sex and age are stored in PlayerPrefs. With "button" the item list slides in, and the
 * picker can be slid over it and back. Both pages read the choices from the PlayerPrefs keys "sex"
 * and "age" when they refresh, and closing reports "close" through CallBack.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class PanelInfo : MonoBehaviour {
    public GameObject circle;
    public GameObject circle2;
    public GameObject buttonBack1;
    public GameObject buttonBack2;
    public GameObject panelAge;
    public GameObject panelItem;
    public GameObject info;

    /// <summary>
    /// Either "firstStart" or "button"; any other value matches no branch in initDelegate,
    /// onCheckInfo or onClickBack.
    /// </summary>
    private string fromWhere;
    /// <summary>
    /// 1 while the item list is in front, 2 while the picker is; onClickBack branches on it, and
    /// outside initDelegate it changes only when a slide tween completes.
    /// </summary>
    private int pageNum;

    public delegate void callback(string para);

    public event callback CallBack;

    private void Start(){
        setGamecenter();
    }

    /// <summary>
    /// Only Escape is handled, and it runs the same logic as the back button.
    /// </summary>
    private void onKeyCode(KeyCode kc){
        if(kc==KeyCode.Escape){
            onClickBack();
        }
    }

    public void initDelegate(string fromWhere,callback cb) {
        this.fromWhere=fromWhere;

        keyMonitor.getInstance().CurrentReceiver=gameObject;
        
        CallBack=cb;

        // First start: the picker is the only page and its back button stays hidden, so the panel
        // is left only by choosing both sex and age in onCheckInfo.
        if(fromWhere.Equals("firstStart")){
            LockScreen.getInstance().unlockAll();
            
            pageNum=2;

            buttonBack2.SetActive(false);
            panelItem.SetActive(false);
            panelAge.SetActive(true);

            buttonBack2.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main;
            buttonBack2.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();

            onSetAge();
        }
        else if(fromWhere.Equals("button")){
            pageNum=1;

            buttonBack1.SetActive(true);
            panelItem.SetActive(true);
            panelAge.SetActive(false);

            // Each anchor is pinned to the main camera and forced to place its button once, then
            // disabled so it no longer updates that transform.
            buttonBack1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main;
            buttonBack1.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            buttonBack1.GetComponent<tk2dCameraAnchor>().enabled=false;
            
            buttonBack2.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main;
            buttonBack2.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
            buttonBack2.GetComponent<tk2dCameraAnchor>().enabled=false;
            
            onSetItem();

            // Slide-in starts 11 units to the right and tweens back to x=0 in 0.3 s; the screen
            // lock is released only when the tween ends.
            panelItem.transform.localPosition+=new Vector3(11f,0,0);
            panelItem.transform.DOLocalMoveX(0,0.3f).OnComplete(delegate{
                LockScreen.getInstance().unlockAll();
            });
        }
    }

    /// <summary>
    /// Writes the defaults "boy" and "3_4" when either key is empty, so once this runs, the
    /// both-set test in onCheckInfo passes. The sex string picks sprite names, e.g. "girl" gives
    /// "flag1_girl" to "flag4_girl".
    /// </summary>
    private void onSetItem(){
        string sex=PlayerPrefs.GetString("sex",string.Empty);
        string age=PlayerPrefs.GetString("age",string.Empty);
        if(sex.Equals(string.Empty)){
            sex="boy";
            PlayerPrefs.SetString("sex",sex);
        }
        if(age.Equals(string.Empty)){
            age="3_4";
            PlayerPrefs.SetString("age",age);
        }
        panelItem.transform.Find("block/button").GetComponent<tk2dSprite>().SetSprite(sex);

        // Stored ages use an underscore, e.g. "3_4" shows as "3-4"; "6" shows as "6+".
        if(age.Equals("6")){
            panelItem.transform.Find("block/title").GetComponent<TextMeshPro>().text="6+";
        }
        else{
            panelItem.transform.Find("block/title").GetComponent<TextMeshPro>().text=age.Replace("_","-");
        }

        panelItem.transform.Find("block/line1").GetComponent<tk2dSprite>().SetSprite("flag5_"+sex);
        panelItem.transform.Find("block/line2").GetComponent<tk2dSprite>().SetSprite("flag5_"+sex);
        panelItem.transform.Find("block/line3").GetComponent<tk2dSprite>().SetSprite("flag5_"+sex);
        panelItem.transform.Find("block/line4").GetComponent<tk2dSprite>().SetSprite("flag5_"+sex);

        panelItem.transform.Find("block/line1/flag").GetComponent<tk2dSprite>().SetSprite("flag1_"+sex);
        panelItem.transform.Find("block/line2/flag").GetComponent<tk2dSprite>().SetSprite("flag2_"+sex);
        panelItem.transform.Find("block/line3/flag").GetComponent<tk2dSprite>().SetSprite("flag3_"+sex);
        panelItem.transform.Find("block/line4/flag").GetComponent<tk2dSprite>().SetSprite("flag4_"+sex);

        // Rest time is stored in seconds, default 300, and shown as whole minutes: 300/60 = 5.
        panelItem.transform.Find("block/line1/title").GetComponent<TextMeshPro>().text=PlayerPrefs.GetInt(Exchange.PlayerPrefs_restTime,300)/60+"分钟休息";
    }

    /// <summary>
    /// Places the two selection markers over the buttons for the stored sex and age, and hides a
    /// marker whose value is not set yet. Age buttons are found as "block/age"+age, the reverse of
    /// the naming that onClickAge strips.
    /// </summary>
    private void onSetAge(){
        string sex=PlayerPrefs.GetString("sex",string.Empty);
        string age=PlayerPrefs.GetString("age",string.Empty);
        if(sex.Equals(string.Empty)){
            circle.SetActive(false);
        }
        else{
            if(sex.Equals("boy")){
                circle.transform.localPosition=panelAge.transform.Find("block/buttonBoy").localPosition;
            }
            else{
                circle.transform.localPosition=panelAge.transform.Find("block/buttonGirl").localPosition;
            }
            circle.SetActive(true);
        }
        if(age.Equals(string.Empty)){
            circle2.SetActive(false);
        }
        else{
            circle2.transform.localPosition=panelAge.transform.Find("block/age"+age).localPosition;
            circle2.SetActive(true);
        }
    }

    /// <summary>
    /// Moves the marker onto the clicked button and stores the sex; statistics are sent only on
    /// first start.
    /// </summary>
    private void onClickSex(tk2dUIItem item){
        circle.transform.localPosition=item.transform.localPosition;
        circle.SetActive(true);
        if(item.gameObject.name.Equals("buttonBoy")){
            if(fromWhere.Equals("firstStart")){
                AndroidControl.Statistics("sex","boy");
            }
            PlayerPrefs.SetString("sex","boy");
        }
        else{
            if(fromWhere.Equals("firstStart")){
                AndroidControl.Statistics("sex","girl");
            }
            PlayerPrefs.SetString("sex","girl");
        }
        onCheckInfo();
    }

    private void onClickAge(tk2dUIItem item){
        circle2.transform.localPosition=item.transform.localPosition;
        circle2.SetActive(true);
        // The age value is the button name minus "age", e.g. "age3_4" becomes "3_4".
        string age=item.gameObject.name.Replace("age",string.Empty);
        PlayerPrefs.SetString("age",age);
        if(fromWhere.Equals("firstStart")){
            AndroidControl.Statistics("age",age);
        }
        onCheckInfo();
    }

	/// <summary>
	/// Runs after each pick and does nothing until both keys are non-empty. On first start the
	/// whole panel slides out, then CallBack("close") fires once and is cleared. From the button
	/// path the item page is refreshed and only the picker slides away, returning to page 1.
	/// </summary>
	private void onCheckInfo(){
        if(!PlayerPrefs.GetString("sex",string.Empty).Equals(string.Empty) && !PlayerPrefs.GetString("age",string.Empty).Equals(string.Empty)){
            if(fromWhere.Equals("firstStart")){
                transform.DOLocalMoveX(11f,0.3f).OnComplete(delegate{
                    if(CallBack!=null){
                        CallBack("close");
                    }
                    CallBack=null;
                });
            }
            else if(fromWhere.Equals("button")){
                onSetItem();
                panelAge.transform.DOLocalMoveX(11f,0.3f).OnComplete(delegate{
                    pageNum=1;
                });
            }
        }
    }

    /// <summary>
    /// Dispatches on the clicked row's name: line3 opens the URL from MainJson when there is one,
    /// line4 shows the info overlay skinned by sex, line2 opens the game center, and line1 steps
    /// the rest time.
    /// </summary>
    private void onClickLine(tk2dUIItem item){
        if(item.gameObject.name.Equals("line3")){
            string url=MainJson.getInstance().GetHTTQQ();
            if(url!=null){
                ADControl.getInstance().joinHTT(url);
            }
        }
        else if(item.gameObject.name.Equals("line4")){
            string sex=PlayerPrefs.GetString("sex","boy");
            info.SetActive(true);
            info.transform.Find("bg").GetComponent<tk2dSlicedSprite>().SetSprite("info_"+sex);
        }
        else if(item.gameObject.name.Equals("line2")){
            ADControl.getInstance().showGameCenter();
        }
        else if(item.gameObject.name.Equals("line1")){
            // Steps by 300 s and wraps: 300, 600, up to 1800, then 2100 resets to 300, so the
            // label cycles from 5 to 30 minutes. The new value is saved, shown and pushed to
            // ADControl.TouchTime.
            int t=PlayerPrefs.GetInt(Exchange.PlayerPrefs_restTime,300);
            t+=300;
            if(t>=2100){
                t=300;
            }
            PlayerPrefs.SetInt(Exchange.PlayerPrefs_restTime,t);
            item.transform.Find("title").GetComponent<TextMeshPro>().text=t/60+"分钟休息";
            ADControl.getInstance().TouchTime=t;
        }
    }

    /// <summary>
    /// Opens the picker over the item list. The screen stays locked while the picker slides in from
    /// 11 units to the right, and pageNum becomes 2 only when the slide ends.
    /// </summary>
    private void onClickRole(tk2dUIItem item){
        LockScreen.getInstance().lockAll();
        
        onSetAge();

        buttonBack2.SetActive(true);
        panelAge.SetActive(true);
        panelAge.transform.localPosition+=new Vector3(11f,0,0);
        panelAge.transform.DOLocalMoveX(0,0.3f).OnComplete(delegate{
            LockScreen.getInstance().unlockAll();
            pageNum=2;
        });
    }

    /// <summary>
    /// Only the button path goes back. On page 1 an open info overlay is closed first; otherwise
    /// the panel slides out and reports "close". On page 2 the item page is refreshed and the
    /// picker slides away.
    /// </summary>
    private void onClickBack(){
        if(fromWhere.Equals("button")){
            if(pageNum==1){
                if(info.activeSelf){
                    info.SetActive(false);
                }
                else{
                    LockScreen.getInstance().lockAll();
                    transform.DOLocalMoveX(11f,0.3f).OnComplete(delegate{
                        if(CallBack!=null){
                            CallBack("close");
                        }
                        CallBack=null;
                    });
                }
            }
            else if(pageNum==2){
                LockScreen.getInstance().lockAll();
                
                onSetItem();

                panelAge.transform.DOLocalMoveX(11f,0.3f).OnComplete(delegate{
                    LockScreen.getInstance().unlockAll();
                    pageNum=1;
                });
            }
        }
    }

    private void onClickInfoButotn(){
        info.SetActive(false);
    }

    /// <summary>
    /// When the Gamecenter flag is anything but "1", the game center row is hidden and rows 3 and 4
    /// move up to close the gap.
    /// </summary>
    private void setGamecenter(){
        if(!ADControl.getInstance().Gamecenter.Equals("1")){
            panelItem.transform.Find("block/line2").gameObject.SetActive(false);
            panelItem.transform.Find("block/line3").localPosition=new Vector3(0.39f,-1.65f,0f);
            panelItem.transform.Find("block/line4").localPosition=new Vector3(0.39f,-3.36f,0f);
        }
    }
}
