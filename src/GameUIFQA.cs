/*
 * Pages through guide pictures up to the player's guide progress. Show counts the entries to offer
 * from the stored GuideLevel, resets to the first page and animates in. Next and Last wrap around
 * that count, SetInfo fills the image, the texts and an n/Max counter, and Hide runs the callback
 * registered with SetCall.
 */
using UnityEngine;

using UnityEngine.UI;

public class GameUIFQA : MonoBehaviour {
	
	Tween.CallBack callAtClose;
    
    public GuideManager GuideInfo;
    
    
    int index = 0;
    int Max;
    
    public Image MainImg;
    public Text TextTitle;
    public Text TextInfo;
    public GameObject[] Points;
    public Text TextIndexCount;

	
	void Start () {
	
	}
	
	void Update () {
	
	}
    
    /// <summary>
    /// Max becomes the last index whose Level is at most GuideLevel, plus one, e.g. levels [1, 3,
    /// 5] with GuideLevel 3 give Max 2. If no entry qualifies, Max is 1, so the first picture still
    /// shows.
    /// </summary>
    public void Show(){
        Max = 0;
        
        int Level = PlayerPrefs.GetInt("GuideLevel");
        
        for (int i= 0; i < GuideInfo.ListOfGuideInPictures.Count; i++){
            	
            	if (GuideInfo.ListOfGuideInPictures[i].Level <= Level){
					Max = i;          		
            	}
        }
        index = 0;
        Max++;
        
        SetInfo();
        
        Tween.ShowPanel(gameObject, 0.35f,null);
		
	}
    
    public void Hide(){
        MusicManager.GetManager().Play("btn_click");
        Tween.HidePanel(gameObject, 0.35f, callAtClose);
    }
    
    public void SetCall(Tween.CallBack call){
        callAtClose = call;
    }
    
    public void Next(){
        MusicManager.GetManager().Play("btn_click");
        index ++;
        // With Max 3, Next from index 2 wraps to 0 and Last from 0 wraps to 2.
        if (index == Max){
            index = 0;
        }
        SetInfo();
    }
    
    public void Last(){
        MusicManager.GetManager().Play("btn_click");
        index--;
        if (index == -1){
            index= Max - 1;
        }
        SetInfo();
    }
    
    public void SetInfo(){
        GuidePoint gp = GuideInfo.ListOfGuideInPictures[index];
        MainImg.sprite = gp.ImgGuide;
        MainImg.SetNativeSize();
        TextTitle.text = gp.Title;
        TextInfo.text = gp.Info;
        // The counter is 1-based, e.g. index 0 with Max 3 shows 1/3.
        TextIndexCount.text = string.Empty + (index + 1) + "/" + Max;
    }
    
    
}
