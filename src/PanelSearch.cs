/*
 * Builds a search page from three parts: suggestion chips from MainJson's page_search titles,
 * optionally led by promoted chips from ADControl.SearchJson; a text field fed by the touch
 * keyboard; and a two-column grid of video tiles whose titles contain the query. Start subscribes
 * to MainJson's callback and requests the JSON. The first non-empty payload lays out the chips and
 * sets downPos, where the grid begins. initDelegate slides the panel in and then opens the
 * keyboard. Typing (polled in OnGUI) or tapping a chip rebuilds the grid through clearData and
 * createTile, and back unsubscribes and reports "close".
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class PanelSearch : MonoBehaviour {
    /// <summary>
    /// Tiles currently in the grid; clearData destroys them and empties the list before each
    /// rebuild.
    /// </summary>
    private List<GameObject> listTile=new List<GameObject>();

    /// <summary>
    /// Click targets of the promoted chips, in chip order; the chip named "n" uses entry n-1.
    /// </summary>
    private List<string> listClick=new List<string>();

    public GameObject hintMask;
    public GameObject hint;

    public GameObject buttonInstantiate;

    public GameObject tileInstantiate;

    public GameObject buttonBack;

    public TextMeshPro inputText;
    private string keyboardText;

    public GameObject page;

    private string fromWhere;

    private TouchScreenKeyboard keyboard;

    private string json=string.Empty;

    /// <summary>
    /// Top y of the tile grid; it starts at -4.16 and is pushed down by the chip rows once they are
    /// laid out.
    /// </summary>
    private float downPos=-4.16f;

    public delegate void callback(string para);

    public event callback CallBack;

    private void Start() {
        fetchData();
    }

    private void fetchData(){
        MainJson.getInstance().Callback+=onJsonCallBack;
        MainJson.getInstance().GetJson();
    }

    private void onJsonCallBack(State s,string jsonData){
        if(jsonData==null){
            return;
        }
        if(jsonData.Equals(string.Empty)){
            return;
        }
        // Only the first non-empty payload is used, so the chips are built once.
        if(!json.Equals(string.Empty)){
            return;
        }
        json=jsonData;

        int num=1;
        float pos=0;
        MyJson.JsonNode_Object jsonObj=MyJson.Parse(jsonData) as MyJson.JsonNode_Object;
        var nodeKV=jsonObj["page_search"].asDict();
        // Suggested titles arrive as one string split on '_'.
        string[] titles=nodeKV["title"].ToString().Split('_');
        int topTitleLen=0;
        // Promoted chips go first and carry a dot; their name is their 1-based index into
        // listClick. If parsing fails, the chips already created are removed and the counters
        // reset so the plain titles lay out from the first row.
        string jsonTop=ADControl.getInstance().SearchJson;
        if(!jsonTop.Equals(string.Empty)){
            try{
                MyJson.JsonNode_Object jsonTopObj=MyJson.Parse(jsonTop) as MyJson.JsonNode_Object;
                var nodeList=jsonTopObj["titles"].AsList();
                for(int i=1;i<=nodeList.Count;i++){
                    MyJson.JsonNode_Object titleObj=nodeList[i-1] as MyJson.JsonNode_Object;

                    string str=titleObj["title"].ToString();
                    listClick.Add(titleObj["click"].ToString());

                    GameObject tempButton=Instantiate(buttonInstantiate);
                    tempButton.transform.parent=hint.transform;
                    // A chip is 160 + 55 pixels per character wide, which is 1/100 of that in
                    // units, and it wraps when its right edge would pass x=4.50 from a row start
                    // of -4.76. A 4-character title is 380 px, or 3.8 units: two fit in a row
                    // (ending at -0.96 and 2.84), and a third would end at 6.64, so it wraps.
                    if(-4.76f+pos+((160f+str.Length*55f)/100f)>4.50f){
                        num++;
                        pos=0;
                    }
                    tempButton.transform.Find("dot").gameObject.SetActive(true);
                    tempButton.transform.Find("dot").localPosition=new Vector3(((160f+str.Length*55f)/100f)-0.15f,0.45f,0);
                    tempButton.name=i.ToString();
                    // Rows step down 1.26 from y=6.51; the title and collider centre sit at half
                    // the width, e.g. 380/200 = 1.9.
                    tempButton.transform.localPosition=new Vector3(-4.76f+pos,6.51f-(num-1)*1.26f,0.00f);
                    tempButton.transform.Find("title").GetComponent<TextMeshPro>().text=str;
                    tempButton.transform.Find("title").localPosition=new Vector3(((160f+str.Length*55f)/200f),0,0f);
                    tempButton.GetComponent<BoxCollider>().center=new Vector3(((160f+str.Length*55f)/200f),0,0f);
                    tempButton.transform.GetComponent<tk2dSlicedSprite>().dimensions=new Vector2(160f+str.Length*55f,111);
                    tempButton.GetComponent<tk2dUIItem>().OnClickUIItem+=onClickButton;
                    pos+=((160f+str.Length*55f)/100f);
                    topTitleLen++;
                }
            }
            catch(System.Exception e){
                Debug.Log(e);
                for(int i=1;i<=topTitleLen;i++){
                    Destroy(hint.transform.Find(i.ToString()).gameObject);
                }
                topTitleLen=0;
                num=1;
                pos=0;
            }
        }
        // Plain titles continue the same row and position counters, so they flow after any
        // promoted chips; topTitleLen only offsets i back into titles.
        for(int i=topTitleLen+1;i<=titles.Length+topTitleLen;i++){
            string str=titles[i-1-topTitleLen];
            GameObject tempButton=Instantiate(buttonInstantiate);
            tempButton.transform.parent=hint.transform;
            if(-4.76f+pos+((160f+str.Length*55f)/100f)>4.50f){
                num++;
                pos=0;
            }
            tempButton.transform.localPosition=new Vector3(-4.76f+pos,6.51f-(num-1)*1.26f,0.00f);
            tempButton.transform.Find("title").GetComponent<TextMeshPro>().text=str;
            tempButton.transform.Find("title").localPosition=new Vector3(((160f+str.Length*55f)/200f),0,0f);
            tempButton.GetComponent<BoxCollider>().center=new Vector3(((160f+str.Length*55f)/200f),0,0f);
            tempButton.transform.GetComponent<tk2dSlicedSprite>().dimensions=new Vector2(160f+str.Length*55f,111);
            tempButton.GetComponent<tk2dUIItem>().OnClickUIItem+=onClickButton;
            pos+=((160f+str.Length*55f)/100f);
        }
        // With 2 rows, downPos = -4.16 - 2.52 - 0.40 = -7.08 and the mask is 2.92 tall.
        downPos=-4.16f-num*1.26f-0.40f;
        hintMask.GetComponent<tk2dUIMask>().size=new Vector2(10.8f,num*1.26f+0.4f);
        hintMask.GetComponent<tk2dUIMask>().Build();
    }

    private void onKeyCode(KeyCode kc){
        if(kc==KeyCode.Escape){
            onClickBack();
        }
    }

    /// <summary>
    /// Binds the callback, pins the back button and page to the main camera once and then disables
    /// their anchors, and scales the scroll area to the screen. The panel then slides in from 11
    /// units to the right, and unlocking and opening the keyboard wait for the tween to end.
    /// </summary>
    public void initDelegate(string fromWhere,callback cb) {
        this.fromWhere=fromWhere;

        keyMonitor.getInstance().CurrentReceiver=gameObject;
        
        CallBack=cb;

        buttonBack.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main;
        buttonBack.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
        buttonBack.GetComponent<tk2dCameraAnchor>().enabled=false;

        page.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main;
        page.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
        page.GetComponent<tk2dCameraAnchor>().enabled=false;

        GetComponent<tk2dUIScrollableArea>().VisibleAreaLength/=UIadaptation.ScreenScale_Base9_16;

        transform.localPosition+=new Vector3(11f,0,0);
        transform.DOLocalMoveX(0,0.3f).OnComplete(delegate{
            LockScreen.getInstance().unlockAll();
            onClickInput(inputText.transform.parent.GetComponent<tk2dUIItem>());
        });
    }

    /// <summary>
    /// Zeroes the scroll content and destroys every tile, so a new query starts from an empty grid.
    /// </summary>
    private void clearData(){
        GetComponent<tk2dUIScrollableArea>().ContentLength=0f;
        if(listTile.Count>0){
            for(int i=1;i<=listTile.Count;i++){
                Destroy(listTile[i-1]);
            }
        }
        listTile.Clear();
    }

    /// <summary>
    /// Adds a tile for each video whose title contains str. Odd matches go left at x=-2.5 and even
    /// ones right at 2.5. The row is number-1-number/2, so matches 1 and 2 share row 0 and matches
    /// 3 and 4 share row 1, each row 3.74 below the last, counted from downPos.
    /// </summary>
    private void createTile(string str){
        GetComponent<tk2dUIScrollableArea>().ContentLength=0f;
        
        float tileHeight=3.44f;
        float paddingHeight=0.3f;
        int number=0;

        Dictionary<string,VideoInfo> dict=MainJson.getInstance().GetList();
        foreach (KeyValuePair<string, VideoInfo> kvp in dict){
            if(kvp.Value.title.Contains(str)){
                number++;
                GameObject tempTile=Instantiate(tileInstantiate);
                tempTile.transform.parent=GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
                if(number%2==0){
                    tempTile.transform.localPosition=new Vector3(2.50f,downPos-(number-1-number/2)*(tileHeight+paddingHeight),-0.5f);
                }
                else{
                    tempTile.transform.localPosition=new Vector3(-2.50f,downPos-(number-1-number/2)*(tileHeight+paddingHeight),-0.5f);
                }
                tempTile.transform.localScale=new Vector3(0.5f,0.5f,1f);
                tempTile.GetComponent<Tile>().set(kvp.Value,"pageSearch");
                tempTile.GetComponent<tk2dUIItem>().OnClickUIItem+=onClickTile;
                listTile.Add(tempTile);
            }
        }
        // Content covers the rows plus padding: 3 matches give 2 rows, so 2*3.44 + 4*0.3 = 8.08.
        // The visible length restarts at 16.5, minus the height the chips use (-4.16 - downPos,
        // 2.92 for two rows), and is then scaled, so repeated calls do not compound the division.
        GetComponent<tk2dUIScrollableArea>().ContentLength=(number/2+number%2)*tileHeight+(number/2+number%2+2)*paddingHeight;
        GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=16.5f;
        GetComponent<tk2dUIScrollableArea>().VisibleAreaLength-=(-4.16f-downPos);
        GetComponent<tk2dUIScrollableArea>().VisibleAreaLength/=UIadaptation.ScreenScale_Base9_16;
    }

    /// <summary>
    /// Polls the open keyboard on each GUI pass. The text is capped at six characters, and tiles
    /// are rebuilt only when the capped text is non-empty and differs from what is shown.
    /// </summary>
    private void OnGUI(){
        if(TouchScreenKeyboard.visible){
            if(keyboard.text.Length>=7){
                keyboardText=keyboard.text.Substring(0,6);
            }
            else{
                keyboardText=keyboard.text;
            }
            
            if(keyboardText.Equals(string.Empty) || inputText.text.Equals(keyboardText)){
                inputText.text=keyboardText;
            }
            else{
                inputText.text=keyboardText;
                
                clearData();
                createTile(keyboardText);
            }
        }
    }

   /// <summary>
   /// Clears the field and opens the keyboard, which OnGUI reads from then on.
   /// </summary>
   private void onClickInput(tk2dUIItem item){
	   inputText.text=string.Empty;
       keyboard=TouchScreenKeyboard.Open(string.Empty,TouchScreenKeyboardType.Default);
   }

   /// <summary>
   /// A name without "button" marks a promoted chip: the name is a 1-based index into listClick,
   /// opened in the browser when it is in range. Other chips copy their title into the field and
   /// rebuild the grid, unless that title is already the query.
   /// </summary>
   private void onClickButton(tk2dUIItem item){
        if(!item.gameObject.name.Contains("button")){
            int num=int.Parse(item.gameObject.name)-1;
            if(listClick.Count>=num+1){
                AndroidControl.OpenBrowser(listClick[num]);
            }
            return;
        }

       if(inputText.text.Equals(item.transform.Find("title").GetComponent<TextMeshPro>().text)){
            return;
        }
       keyboardText=inputText.text=item.transform.Find("title").GetComponent<TextMeshPro>().text;

        clearData();
        createTile(keyboardText);
    }

    /// <summary>
    /// Passes the tile's id and 5 to MainJson.getRandomJson and plays the playlist string it
    /// returns.
    /// </summary>
    private void onClickTile(tk2dUIItem item){
        string id=item.gameObject.GetComponent<Tile>().getID();
        string playlist=MainJson.getInstance().getRandomJson(id,5);
        ADControl.getInstance().playVideo(playlist);
    }

    /// <summary>
    /// Unsubscribes from MainJson first so no later payload reaches this panel, then slides it out
    /// and reports "close" once.
    /// </summary>
    private void onClickBack(){
        MainJson.getInstance().Callback-=onJsonCallBack;
        LockScreen.getInstance().lockAll();
        transform.DOLocalMoveX(11f,0.3f).OnComplete(delegate{
            if(CallBack!=null){
                CallBack("close");
            }
            CallBack=null;
        });
    }
}
