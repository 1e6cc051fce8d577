/*
 * Reusable confirm dialog. CheckConfirm sets the notice and button text, animates the panel in,
 * and only then binds each button to hide the panel and run its callback. Listeners are cleared
 * before binding so repeated uses don't stack handlers, and Hide ignores clicks while a hide is
 * running, so a double click runs the callback once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIConfirm : MonoBehaviour {
    public Button BtnConfirm;
    public Button BtnClose;
    public Text TextNotice;
    public Text TextBtn;
    
    bool IsHiding = false;

	void Start () {
        
	}
	
	void Update () {
	
	}
    
    public void CheckConfirm(Tween.CallBack DoConfirm,Tween.CallBack DoClose, string TextNotice, string TextBtn){
        
        this.TextNotice.text = TextNotice;
        this.TextBtn.text = TextBtn;
        
        Show(delegate() {
            BtnConfirm.onClick.RemoveAllListeners();
            BtnConfirm.onClick.AddListener(
            delegate() {
                Hide(DoConfirm);
            }
            );
            
            BtnClose.onClick.RemoveAllListeners();
            BtnClose.onClick.AddListener(
            delegate() {
                Hide(DoClose);
            }
            );
        });
        
    }
    
    void Show(Tween.CallBack call){
        Tween.ShowPanel(gameObject, 0.35f, call);
    }
    
    void Hide(Tween.CallBack call){
        if (IsHiding){
            return;
        }
        
        MusicManager.GetManager().Play("btn_click");
        IsHiding = true;
        
        // The callback runs before the panel is deactivated, and IsHiding is cleared last.
        Tween.HidePanel(gameObject, 0.35f, delegate() {
            
            if (call != null){
                call();
            }
            gameObject.SetActive(false);
            IsHiding = false;
        });
    }
    
    
}
