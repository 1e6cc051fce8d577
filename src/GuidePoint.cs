/*
 * Holds a guide's level, image and text keys; each string property looks its key up through
 * TextManager every time it is read.
 */
using UnityEngine;

public class GuidePoint : MonoBehaviour {

    public int Level;
    public Sprite ImgGuide;
    public string TitleKey,InfoKey,GuideKey;
    public bool IsInPictures;

    public string Title
    {
        get {
          return  Singleton<TextManager>.Instance.Get(TitleKey);
        }
    }
    public string Info
    {
        get
        {
            return Singleton<TextManager>.Instance.Get(InfoKey);
        }
    }
    public string GuideInfo
    {
        get
        {
            return Singleton<TextManager>.Instance.Get(GuideKey);
        }
    }
}
