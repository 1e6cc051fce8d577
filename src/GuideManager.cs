/*
 * At Start, indexes the GuidePoint array by Level so GetGuidePoint can look one up, and gathers
 * the points flagged IsInPictures into a list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideManager : MonoBehaviour {

    public GuidePoint[] GuidePoints;
    Dictionary<int, GuidePoint> DictionaryGuides ;
    public List<GuidePoint> ListOfGuideInPictures;

	void Start () {
        DictionaryGuides = new Dictionary<int, GuidePoint>();
        ListOfGuideInPictures = new List<GuidePoint>();
        for (int i = 0; i < GuidePoints.Length; i++){
            // Dictionary.Add throws on a repeated key, so each GuidePoint's Level must be unique.
            DictionaryGuides.Add(GuidePoints[i].Level,GuidePoints[i]);
            if (GuidePoints[i].IsInPictures) {
                ListOfGuideInPictures.Add(GuidePoints[i]);
            }
        }
	}
    public GuidePoint GetGuidePoint(int level) {
        if (DictionaryGuides.ContainsKey(level)) {
            return DictionaryGuides[level];
        }
        // Also null if called before Start has built the dictionary is not possible; unknown
        // levels return null.
        return null;
    }
}
