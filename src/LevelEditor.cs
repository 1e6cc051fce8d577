/*
 * Drives a grid-based level editor and the player's level progress. LevelEditor shows pages of 100
 * cells. Each cell can hold one marker whose hidden Text child stores an encoded int (category
 * base plus a number), and OnClick routes every button press into SetGridInfo, which keeps one
 * marker per cell. Save writes the occupied cells as index/value JSON to a file, LoadLevel replays
 * that file through SetGridInfo at start, and Preview passes the same pairs to a NewLevelPage
 * instance. LevelData decodes the same value ranges, LevelSaveInfo derives pages and the next
 * level from an encoded id, and LevelSaveInfoManager keeps the player's list of these, stores it
 * as JSON and reports achievements from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditor : MonoBehaviour {
    /// <summary>
    /// Cell values are base plus number, so level 5 is 10005 and ornament 12 is 40012; End is the
    /// single value 99999. SetGridInfo picks the category by comparing with the next base, so a
    /// number of 10000 or more would land in the next category.
    /// </summary>
    private enum Element {
        Level = 10000,
        SP = 20000,
        Brick = 30000,
        Ornament = 40000,
        End = 99999
    }

    /// <summary>
    /// Every marker is renamed to this, and FindTag, Save, Preview and Move locate a cell's marker
    /// only by this name.
    /// </summary>
    private const string TAG = "Tag";
    public GameObject    editorUI;
    public GameObject    btnBack;
    public GameObject    selected;
    public GameObject    tagLevel;
    public GameObject    tagSp;
    public GameObject[]  tagBrick;
    public GameObject    tagOrn;
    public GameObject    tagEnd;
    public Transform     parent;
    public RectTransform content;
    public GameObject    sample;
    public GameObject    showPanel;
    public GameObject    normalLevel;
    public InputField    normalLevelNum;
    public GameObject    specialLevel;
    public InputField    specialLevelNum;
    public GameObject[]  brick;
    public GameObject    ornament;
    public GameObject    ornShow;
    public GameObject[]  yg;
    public GameObject[]  yd;
    public GameObject[]  adly;
    public GameObject[]  bx;
    public GameObject[]  rb;
    public GameObject[]  fg;
    public GameObject[]  zg;
    public GameObject[]  bd;
    public GameObject    close;
    public GameObject    del;
    public GameObject    save;
    public GameObject    preview;
    public GameObject    clear;
    public GameObject    add;
    public GameObject    left;
    public GameObject    right;
    public GameObject    end;

    /// <summary>
    /// The one End marker on the grid, if any; SetGridInfo moves it instead of creating a second
    /// one.
    /// </summary>
    private GameObject                      endTag;
    /// <summary>
    /// Index of the selected cell, -1 while none is selected; ClickController and the delete button
    /// do nothing while it is negative.
    /// </summary>
    private int                             selectedGridNum = -1;
    /// <summary>
    /// Cells in index order, so gridList[i] is cell i; clones are named with their index, and
    /// OnClick reads the index back from that name.
    /// </summary>
    private List<GameObject>                gridList        = new List<GameObject>();
    private List<LevelSaveData>             saveData        = new List<LevelSaveData>();
    /// <summary>
    /// Maps a full ornament value such as 40012 to the label shown on its marker.
    /// </summary>
    private Dictionary<int, string>         ornName         = new Dictionary<int, string>();

	// Use this for initialization
	void Start () {
        // AddName must come first, because replaying saved ornament values in SetGridInfo reads
        // ornName[value].
        AddName();
        LoadLevel();
    }

    private void AddName() {
        // Clearing first lets this run again without Add throwing on duplicate keys. Keys are
        // 40000 plus group*10 plus item, matching the palette offsets in OnClick: group 1 starts
        // at 40011.
        ornName.Clear();
        ornName.Add(40011, "英 塔");
        ornName.Add(40012, "英 树1大");
        ornName.Add(40013, "英 树1小");
        ornName.Add(40014, "英 伦敦眼");
        ornName.Add(40015, "英 树2");
        ornName.Add(40021, "印 塔");
        ornName.Add(40022, "印 宫殿");
        ornName.Add(40023, "印 树大");
        ornName.Add(40024, "印 树小");
        ornName.Add(40031, "澳 悉尼");
        ornName.Add(40032, "澳 风车");
        ornName.Add(40033, "澳 树大");
        ornName.Add(40034, "澳 树小");
        ornName.Add(40041, "巴 人像");
        ornName.Add(40051, "日 门");
        ornName.Add(40052, "日 灯");
        ornName.Add(40053, "日 花");
        ornName.Add(40061, "法 门");
        ornName.Add(40062, "法 塔");
        ornName.Add(40063, "法 树");
        ornName.Add(40071, "中 房");
        ornName.Add(40072, "中 亭");
        ornName.Add(40073, "中 栏");
        ornName.Add(40074, "中 树");
        ornName.Add(40081, "冰 1");
        ornName.Add(40082, "冰 2");
        ornName.Add(40091, "美 女神");
        ornName.Add(40092, "美 桥");
        ornName.Add(40093, "美 树1");
        ornName.Add(40094, "美 树2");
        ornName.Add(40101, "埃 塔");
        ornName.Add(40102, "埃 像");
        ornName.Add(40103, "埃 3");
        ornName.Add(40104, "埃 树1");
        ornName.Add(40105, "埃 树2");
    }

    private void LoadGrid(int size) {
        // size counts pages of 100 cells, each 500 units wide. For size 6 the width is 3000 and
        // the content x is 3000/2 + 30 = 1530.
        float width = 500 * size;
        content.sizeDelta = new Vector2(width, content.sizeDelta.y);
        content.localPosition = new Vector2(width/2 + 30, content.localPosition.y);
        // The sample cell itself becomes cell 0, and the loop clones cells 1 to size*100-1, so
        // size 6 gives cells 0 to 599.
        gridList.Add(sample);
        for (int i = 1; i < size * 100; i++) {
            GameObject obj = Instantiate(sample);
            obj.name = i.ToString();
            obj.transform.SetParent(sample.transform.parent);
            gridList.Add(obj);
        }
    }

    private void OnClick(GameObject go) {
        // One handler serves the whole editor, and it tests the clicked object in order. Grid
        // cells come first, and each branch returns, so only one action runs per click.
        if (go.transform.parent.name == "Grid") {
            selected.SetActive(true);
            selected.transform.SetParent(go.transform);
            selected.transform.localPosition = Vector2.zero;
            showPanel.SetActive(true);
            // The option panel opens 110 units beside the cell, and the cell's index is parsed
            // from its name.
            showPanel.transform.position = selected.transform.position + new Vector3(110, 0, 0);
            selectedGridNum = SimpleApi.ToInt(go.name);
            // index % 10 is the cell's place within its line of ten. Places 8 and 9 pin the panel
            // at local y 130, and places 0 to 3 pin it at -30. For cell 57 the place is 7, so the
            // panel keeps its offset beside the marker.
            if (selectedGridNum % 10 >= 8) {
                showPanel.transform.localPosition = new Vector3(showPanel.transform.localPosition.x,
                    130, showPanel.transform.localPosition.z);
            }
            if (selectedGridNum % 10 <= 3) {
                showPanel.transform.localPosition = new Vector3(showPanel.transform.localPosition.x,
                    -30, showPanel.transform.localPosition.z);
            }
            Debug.Log(selectedGridNum);
            return;
        }
        if (go == normalLevel) {
            // An empty field is ignored. A typed 12 becomes 10012 for a normal level, or 20012
            // from the special field.
            if (normalLevelNum.text != string.Empty) {
                ClickController(GetElementValue(Element.Level, SimpleApi.ToInt(normalLevelNum.text)));
            }
            return;
        }
        if (go == specialLevel) {
            if (specialLevelNum.text != string.Empty) {
                ClickController(GetElementValue(Element.SP, SimpleApi.ToInt(specialLevelNum.text)));
            }
            return;
        }
        // The two brick buttons give 30001 and 30002, which SetGridInfo maps to tagBrick[0] and
        // tagBrick[1].
        if (go == brick[0]) {
            ClickController(GetElementValue(Element.Brick, 1));
            return;
        }
        if (go == brick[1]) {
            ClickController(GetElementValue(Element.Brick, 2));
            return;
        }
        if (go == ornament) {
            // This only toggles the ornament palette; it places nothing.
            ornShow.SetActive(!ornShow.activeSelf);
            return;
        }
        // Each palette group adds its offset (group*10+1) to the child's name, so a child named
        // "0" under YG gives 40011 and "1" gives 40012. The result must be a key in ornName, or
        // SetGridInfo throws KeyNotFoundException.
        if (go.transform.parent.name == "YG") {
            ClickController(GetElementValue(Element.Ornament, 11 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "YD") {
            ClickController(GetElementValue(Element.Ornament, 21 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "ADLY") {
            ClickController(GetElementValue(Element.Ornament, 31 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "BX") {
            ClickController(GetElementValue(Element.Ornament, 41 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "RB") {
            ClickController(GetElementValue(Element.Ornament, 51 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "FG") {
            ClickController(GetElementValue(Element.Ornament, 61 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "ZG") {
            ClickController(GetElementValue(Element.Ornament, 71 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "BD") {
            ClickController(GetElementValue(Element.Ornament, 81 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "MG") {
            ClickController(GetElementValue(Element.Ornament, 91 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go.transform.parent.name == "AJ") {
            ClickController(GetElementValue(Element.Ornament, 101 + SimpleApi.ToInt(go.name)));
            return;
        }
        if (go == save) {
            Save();
            return;
        }
        if (go == del) {
            // Unity's Destroy only takes effect at the end of the frame, so SetGridInfo still
            // finds this marker. That also lets SetGridInfo forget endTag when the deleted marker
            // was the End marker.
            if (selected.activeSelf && selectedGridNum >= 0) {
                Transform tag = FindTag(selectedGridNum);
                if (tag) {
                    Destroy(tag.gameObject);
                }
                SetGridInfo(selectedGridNum, -1);
            }
            return;
        }
        if (go == close) {
            showPanel.SetActive(false);
            return;
        }
        if (go == preview) {
            Preview();
            return;
        }
        if (go == clear) {
            Clear();
            return;
        }
        if (go == add) {
            AddOnePage();
            return;
        }
        if (go == left) {
            Move(false);
            return;
        }
        if (go == right) {
            Move(true);
            return;
        }
        if (go == btnBack) {
            // Leaving preview removes the object that Preview named PreviewLevel and shows the
            // editor again.
            GameObject previewLevel = GameObject.Find("PreviewLevel");
            if (previewLevel) {
                Destroy(previewLevel);
            }
            editorUI.SetActive(true);
            btnBack.SetActive(false);
            return;
        }
        if (go == end) {
            ClickController((int)Element.End);
            return;
        }
    }

    private void ClickController(int value) {
        // Palette clicks apply only while a cell is selected and the selection marker is visible.
        if (!selected.activeSelf || selectedGridNum < 0) {
            return;
        }
        SetGridInfo(selectedGridNum, value);
    }

    private Transform FindTag(int index) {
        // Transform.Find returns null when the cell has no child named Tag; callers test the
        // result as a bool.
        Transform t = gridList[index].transform.Find(TAG);
        return t;
    }

    private string FindText(GameObject go) {
        // Returns an empty string when the object has no Text child.
        string text = string.Empty;
        Transform t  = go.transform.Find("Text");
        if (t) {
            text = t.GetComponent<Text>().text;
        }
        return text;
    }

    /// <summary>
    /// This is the only place that places or removes markers. It removes the cell's old marker
    /// first, so a cell holds one at a time, and value -1 means clear only. Otherwise the range
    /// picks the prefab: below 20000 is a level, below 30000 a special level, below 40000 a brick,
    /// exactly 99999 the End, and anything else an ornament. For example, 20003 uses tagSp with the
    /// Id "3", and 30002 uses tagBrick[1].
    /// </summary>
    private void SetGridInfo(int index, int value) {
        Transform t = FindTag(index);
        if (t) {
            // If the marker being removed is the End marker, forget it, so the next End click
            // creates a new one.
            if (FindText(t.gameObject) == SimpleApi.ToInt(Element.End).ToString()) {
                endTag = null;
            }
            Destroy(t.gameObject);
        }
        if (value == -1) {
            return;
        }
        // Keeps a single End marker by moving the existing one. With the End on cell 12, clicking
        // End on cell 40 moves it there and leaves cell 12 empty.
        if (value == (int)Element.End && endTag) {
            endTag.transform.SetParent(gridList[index].transform);
            endTag.transform.localPosition = Vector3.zero;
            return;
        }
        GameObject obj;
        if (value < (int)Element.SP) {
            obj = Instantiate(tagLevel);
            Text text = obj.transform.Find("Id").GetComponent<Text>();
            text.text = (value - (int)Element.Level).ToString();
        } else if (value < (int)Element.Brick) {
            obj = Instantiate(tagSp);
            Text text = obj.transform.Find("Id").GetComponent<Text>();
            text.text = (value - (int)Element.SP).ToString();
        } else if (value < (int)Element.Ornament) {
            obj = Instantiate(tagBrick[value - (int)Element.Brick - 1]);
        } else if (value == (int)Element.End) {
            obj = Instantiate(tagEnd);
            Text text = obj.transform.Find("Id").GetComponent<Text>();
            text.text = "终点";
        } else {
            obj = Instantiate(tagOrn);
            Text text = obj.transform.Find("Id").GetComponent<Text>();
            text.text = ornName[value];
        }
        obj.name = TAG;
        obj.transform.SetParent(gridList[index].transform);
        obj.transform.localPosition = Vector3.zero;
        // The Text child holds the full encoded value, such as 40012, which Save and Preview read
        // back. Id only shows a label.
        obj.transform.Find("Text").GetComponent<Text>().text = value.ToString();
        obj.SetActive(true);
        // Records the new End marker so the next End placement moves it.
        if (value == (int)Element.End) {
            endTag = obj;
        }
    }

    private int GetElementValue(Element ele, int value) {
        // (Ornament, 12) gives 40000 + 12 = 40012.
        return (int)ele + value;
    }

    private void Clear() {
        // Each cell goes through SetGridInfo(-1), which also clears endTag. The number of cells
        // stays the same.
        for (int i = 0; i < gridList.Count; i++) {
            SetGridInfo(i, -1);
        }
    }

    private void Save() {
        // Cells are scanned in index order, so the list is ascending by index. LoadLevelByWWW
        // relies on this, because it sizes the grid from the last entry. An empty grid writes
        // nothing and leaves the previous file in place.
        saveData.Clear();
        for (int i = 0; i < gridList.Count; i++) {
            Transform t = FindTag(i);
            if (t) {
                string value = FindText(t.gameObject);
                LevelSaveData data = new LevelSaveData(i, SimpleApi.ToInt(value));
                saveData.Add(data);
            }
        }
        if (saveData.Count > 0) {
            string json = JsonMapper.ToJson(saveData);
            SaveToLocal(json);
        }
    }

    private void Preview() {
        // Collects the same index/value pairs as Save. If no cell has a marker, the editor stays
        // open.
        List<LevelCollectionInfo> collection = new List<LevelCollectionInfo>();
        for (int i = 0; i < gridList.Count; i++) {
            Transform t = FindTag(i);
            if (t) {
                Text text = t.Find("Text").GetComponent<Text>();
                LevelCollectionInfo info = new LevelCollectionInfo(i, SimpleApi.ToInt(text.text));
                collection.Add(info);
            }
        }
        if (collection.Count == 0) {
            return;
        }
        editorUI.SetActive(false);
        btnBack.SetActive(true);
        GameObject obj = Instantiate(Resources.Load("Prefabs/NewLevelPage")) as GameObject;
        // Named so the back button can find and destroy it.
        obj.name = "PreviewLevel";
        NewLevelPage page = obj.GetComponent<NewLevelPage>();
        page.preview = true;
        page.Reload(collection);
    }

    private void AddOnePage() {
        // Appends one page of 100 cells and widens the content by 500. Names continue from the
        // last cell's name, so after "599" come 600 to 699, and each new cell gets OnClick
        // registered on it.
        content.sizeDelta += new Vector2(500, 0);
        int index = SimpleApi.ToInt(gridList[gridList.Count - 1].name);
        for (int i = 0; i < 100; i++) {
            GameObject obj = Instantiate(sample);
            obj.name = (index + i + 1).ToString();
            obj.transform.SetParent(sample.transform.parent);
            gridList.Add(obj);
            ButtonEvent.AddListener(obj, new EventTriggerListener.VoidDelegate(OnClick), ButtonType.Button);
        }
    }

    private void Move(bool right) {
        if (selectedGridNum < 0 || (selectedGridNum < 10 && !right)) {
            return;
        }
        int bias = right ? 10 : -10;
        int line = selectedGridNum / 10;
        List<int> oldIndex = new List<int>();
        for (int i = 0; i < gridList.Count; i++) {
            int ln = i / 10;
            if (ln < line) {
                continue;
            }
            if (FindTag(i)) {
                oldIndex.Add(i);
            }
        }
        // Moving left is refused when any occupied cell on the selected line has an occupied cell
        // ten places before it, so a marker does not land on another.
        if (!right) {
            for (int i = line* 10; i < (line + 1) * 10; i++) {
                if (FindTag(i) && FindTag(i - 10)) {
                    return;
                }
            }
        }
        foreach (int i in oldIndex) {
             Transform t = FindTag(i);
            if (t) {
                int index = i + bias;
                if (index < 0) {
                    return;
                }
                // If a marker shifts past the last cell, the grid grows by a page: 595 plus 10 on
                // a 600-cell grid adds cells 600 to 699.
                if (index >= gridList.Count) {
                    AddOnePage();
                }
                t.SetParent(gridList[index].transform);
                t.localPosition = Vector3.zero;
            }
        }
    }

    private void SaveToLocal(string json) {
        // Deleting first makes CreateText start a fresh file holding only this JSON and a newline.
        // The NewLevel folder must exist; LoadLevel creates it at startup.
        string path = Application.dataPath + "/NewLevel/Level.txt";
        if (File.Exists(path)) {
            File.Delete(path);
        } 
        FileInfo fileInfo = new FileInfo(path);
        StreamWriter sw = fileInfo.CreateText();
        sw.WriteLine(json);
        sw.Close();
        sw.Dispose();
    }

    private void LoadLevel() {
        string path = Application.dataPath + "/Resources/NewLevel";
        string www = "file:///" + Application.dataPath + "/Resources/NewLevel/Level.txt";
        path = Application.dataPath + "/NewLevel";
        www = "file:///" + Application.dataPath + "/NewLevel/Level.txt";
        // With no folder, the editor starts with six empty pages. Otherwise the file is read by a
        // coroutine, and the grid is built only when that finishes. OnClick is registered only
        // after the grid exists.
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
            LoadGrid(6);
            ButtonEvent.AddListener(this.gameObject, new EventTriggerListener.VoidDelegate(OnClick), ButtonType.Button);
        } else {
            StartCoroutine(LoadLevelByWWW(www));
        }
    }

    private IEnumerator LoadLevelByWWW(string path) {
        WWW www = new WWW(path);
        yield return www;
        if (www.error == null) {
            List<LevelSaveData> dataList = JsonMapper.ToObject<List<LevelSaveData>>(www.text);
            // The grid is sized from the last saved index, with at least six pages. For a last
            // index of 734, 734/100 + 1 = 8 pages.
            int size = 6;
            if (dataList != null) {
                size = dataList[dataList.Count - 1].index / 100 + 1;
                size = size > 6 ? size : 6;
            }
            LoadGrid(size);
            // Each saved pair is replayed through SetGridInfo, so the End marker and the
            // one-marker-per-cell rule are restored too.
            foreach (LevelSaveData data in dataList) {
                SetGridInfo(data.index, data.value);
            }
            ButtonEvent.AddListener(this.gameObject, new EventTriggerListener.VoidDelegate(OnClick), ButtonType.Button);
        } else {
            // A failed read, such as a missing file, falls back to six empty pages.
            LoadGrid(6);
            ButtonEvent.AddListener(this.gameObject, new EventTriggerListener.VoidDelegate(OnClick), ButtonType.Button);
        }
    }
}

/// <summary>
/// Lazy singleton: the first GetInstance call loads the digit prefabs from Prefabs/Num/0 to 9, so
/// nums[d] is digit d.
/// </summary>
public class LevelNumManager {

    private GameObject[] nums = new GameObject[10];
    private float width = 0.3f;

    private LevelNumManager() { }

    private static LevelNumManager instance = null;
    public static LevelNumManager GetInstance() {
        if (instance == null) {
            instance = new LevelNumManager();
            instance.Load();
        }
        return instance;
    }

    public GameObject Get(int num) {
        // Each character is parsed as a digit index, so num is expected to be non-negative.
        string numStr = num.ToString();
        int count = numStr.Length;
        float totalWidth = count * width;
        GameObject ret = new GameObject(numStr);
        for (int i = 0; i < count; i++) {
            int n = int.Parse(numStr[i].ToString());
            GameObject obj = GameObject.Instantiate(nums[n]);
            // Digits are spaced 0.3 apart and centred on 0. For 123 the total width is 0.9, giving
            // x = -0.3, 0 and 0.3.
            float posx = -totalWidth/2 + width/2 + i * width;
            obj.transform.localPosition = new Vector3(posx, 0 ,0);
            // The new parent sits at the origin with unit scale, so each digit keeps the offset
            // set just above.
            obj.transform.parent = ret.transform;
            obj.name = n.ToString();
        }
        ret.transform.position = Vector3.zero;
        ret.transform.localScale = Vector3.one;
        return ret;
    }

    private void Load() {
        for (int i = 0; i < 10; i++) {
            nums[i] = Resources.Load("Prefabs/Num/" + i.ToString()) as GameObject;
        }
    }
}

/// <summary>
/// Pairs a cell index with its encoded value. The empty constructor lets JsonMapper create
/// instances when reading the list back.
/// </summary>
public class LevelSaveData {
    public int index;
    public int value;

    public LevelSaveData() { }
    public LevelSaveData(int index, int value) {
        this.index = index;
        this.value = value;
    }
}

/// <summary>
/// Uses the same bases as LevelEditor's Element. The checks are strict, so exactly 10000 is not a
/// normal level, and IsOrnament accepts any value above 40000 except 99999.
/// </summary>
public class LevelData {
    public const int NORMAL     = 10000;
    public const int MYSTERY    = 20000;
    public const int BRICK      = 30000;
    public const int ORNAMENT   = 40000;
    public const int END        = 99999;

    public static int TotalLevelCollections = 0;
    /// <summary>
    /// IsLastLevel compares against this, and SavePass stops unlocking a next level once it is
    /// reached.
    /// </summary>
    public static int lastLevelId;

    public static bool IsNormal(int value) {
        return value > NORMAL && value < MYSTERY;
    }

    public static bool IsMysterious(int value) {
        return value > MYSTERY && value < BRICK;
    }

    public static bool IsBrick(int value) {
        return value > BRICK && value < ORNAMENT;
    }

    public static bool IsOrnament(int value) {
        return value > ORNAMENT && value != END;
    }

    public static bool IsEnd(int value) {
        return value == END;
    }

    public static int GetRealLevel(int value) {
        // 20003 gives 3. Any other value has 10000 taken off, so 10015 gives 15.
        if (IsMysterious(value)) {
            return value - MYSTERY;
        } else {
            return value - NORMAL;
        }
    }
}

/// <summary>
/// id is an encoded level id, star is the best star count, and unlock and pass are flags that count
/// only when they equal 1.
/// </summary>
public class LevelSaveInfo {
    public int id;
    public int star;
    public int unlock;
    public int pass;

    public LevelSaveInfo() { }
    public LevelSaveInfo(int id, int star, int unlock, int pass) {
        this.id = id;
        this.star = star;
        this.unlock = unlock;
        this.pass = pass;
    }

    public bool IsUnlock() {
        return unlock == 1;
    }

    public bool IsPass() {
        return pass == 1;
    }

    public bool IsMysteriousLevel() {
        return LevelData.IsMysterious(id);
    }

    public static bool IsMysteriousLevel(int levelId) {
        return LevelData.IsMysterious(levelId);
    }

    /// <summary>
    /// A mysterious level's number is its page. Normal levels come in pages of ten: 10011 gives
    /// (11-1)/10 + 1 = 2, and 10010 gives 1.
    /// </summary>
    public int GetLevelPageNum() {
        int page;
        if (IsMysteriousLevel()) {
            page = id - LevelData.MYSTERY;
        } else {
            page = (id - LevelData.NORMAL - 1)/ 10 + 1;
        }
        return page;
    }

    public static int GetLevelPageNum(int levelId) {
        int page;
        if (IsMysteriousLevel(levelId)) {
            page = levelId - LevelData.MYSTERY;
        } else {
            page = (levelId - LevelData.NORMAL - 1)/ 10 + 1;
        }
        return page;
    }

    public static bool IsLastLevel(int levelId) {
        return levelId == LevelData.lastLevelId;
    }

    public bool IsLastLevel() {
        return id == LevelData.lastLevelId;
    }

    /// <summary>
    /// The play order runs 10011 to 10020, then 20002, then 10021. A mysterious id such as 20002
    /// leads to 10000 + 2*10 + 1 = 10021. A normal id ending in 0, such as 10020, leads to 20000 +
    /// 2 = 20002. Any other id moves on by one.
    /// </summary>
    public static int GetNextLevelId(int levelId) {
        int ret = 0;
        if (IsMysteriousLevel(levelId)) {
            ret = LevelData.NORMAL + GetLevelPageNum(levelId) * 10 + 1;
        } else if (levelId % 10 == 0) {
            ret = LevelData.MYSTERY + GetLevelPageNum(levelId);
        } else {
            ret = levelId + 1;
        }
        return ret;
    }
}

/// <summary>
/// Keeps the player's LevelSaveInfo list, stored as JSON under the PlayerLevelSaveInfo key through
/// the inherited Get and Save, and loaded in Init.
/// </summary>
public class LevelSaveInfoManager : SaveDataManager<LevelSaveInfoManager> {
    private List<LevelSaveInfo> saveInfo = new List<LevelSaveInfo>();

    protected override void Init() {
        LoadLevelSaveInfo();
    }

    public List<LevelSaveInfo> GetSaveInfoList() {
        return saveInfo;
    }

    public LevelSaveInfo GetLevelInfo(int levelId) {
        return saveInfo.Find(i => {
            return (i.id == levelId);
        });
    }

    public LevelSaveInfo GetLatestLevel() {
        if (saveInfo.Count > 0) {
            SortSaveInfo();
            return saveInfo[saveInfo.Count - 1];
        }
        return null;
    }

    public void LoadLevelSaveInfo() {
        // PageController settings replace the stored progress. oneKeyDelete leaves only 10001
        // unlocked, and a positive passLevel rebuilds the list and stores it.
        if (PageController.Instance != null) {
            if (PageController.Instance.oneKeyDelete) {
                saveInfo.Clear();
                SaveUnlock(LevelData.NORMAL + 1);
                return;
            }
            if (PageController.Instance.passLevel > 0) {
                saveInfo.Clear();
                int tempLevelNum = 0;
                // Here passLevel counts pages. For 2 pages, 10001 to 10020 are passed with 3
                // stars, 20001 and 20002 are passed, and 10021 is unlocked.
                if (PageController.Instance.special) {
                    tempLevelNum = PageController.Instance.passLevel;
                    for (int i = 0; i < tempLevelNum; i++) {
                        for (int j = 1; j <= 10; j++) {
                            saveInfo.Add(new LevelSaveInfo(i * 10 + j + LevelData.NORMAL, 3, 1, 1));
                        }
                        saveInfo.Add(new LevelSaveInfo(i + 1 + LevelData.MYSTERY, 0, 1, 1));
                    }
                    saveInfo.Add(new LevelSaveInfo(tempLevelNum * 10 + 1 + LevelData.NORMAL, 0, 1, 0));
                } else {
                    // Here passLevel counts normal levels, and a page's mysterious level is added
                    // on reaching the first level of the next page. For 15, levels 10001 to 10015
                    // are passed, 20001 is added at i = 11, and 10016 is unlocked through
                    // GetNextLevelId.
                    for (int i = 1; i <= PageController.Instance.passLevel; i++) {
                        saveInfo.Add(new LevelSaveInfo(i + LevelData.NORMAL, 3, 1, 1));
                        if (i > 10 && i % 10 == 1) {
                            saveInfo.Add(new LevelSaveInfo(i / 10 + LevelData.MYSTERY, 0, 1, 1));
                        }
                    }
                    saveInfo.Add(new LevelSaveInfo(LevelSaveInfo.GetNextLevelId(PageController.Instance.passLevel + LevelData.NORMAL), 0, 1, 0));
                }
                SaveLevelInfoToLocal();
                return;
            }
        }
        // Without those settings, stored progress is loaded and sorted. If none is stored, only
        // the first level is unlocked.
        string content = Get("PlayerLevelSaveInfo");
        if (content != string.Empty) {
            saveInfo.Clear();
            saveInfo = JsonMapper.ToObject<List<LevelSaveInfo>>(content);
            SortSaveInfo();
        } else {
            SaveUnlock(LevelData.NORMAL + 1);
        }
    }

    public void SavePass(int id, int star) {
        // id is the level number without its base, so SavePass(5, 2) records level 10005.
        int levelId = id + LevelData.NORMAL;
        UnlockPassAchievement(levelId, star);
        LevelSaveInfo info = GetLevelInfo(levelId);
        if (info == null) {
            saveInfo.Add(new LevelSaveInfo(levelId, star, 1, 1));
        } else {
            int index = saveInfo.FindIndex(item => {
                return (item.id == levelId);
            });
            // Stars are only ever raised, so replaying a level with fewer stars keeps the best
            // score.
            if (saveInfo[index].star < star) {
                saveInfo[index].star = star;
            }
            saveInfo[index].pass = 1;
            saveInfo[index].unlock = 1;
        }
        // Both branches store the list, because SaveUnlock also stores it.
        if (!LevelSaveInfo.IsLastLevel(levelId)) {
            int nextId = LevelSaveInfo.GetNextLevelId(levelId);
            SaveUnlock(nextId);
        } else {
            SaveLevelInfoToLocal();
        }
        UnlockStarAchievement();
    }

    private void SaveUnlock(int id) {
        // Adds the level only if it is absent, so an existing entry keeps its stars and pass flag.
        // The list is stored either way.
        LevelSaveInfo info = GetLevelInfo(id);
        if (info == null) {
            saveInfo.Add(new LevelSaveInfo(id, 0, 1, 0));
        }
        SaveLevelInfoToLocal();
    }

    public void ClearSaveInfo() {
        saveInfo.Clear();
        SaveUnlock(LevelData.NORMAL + 1);
    }

    private void SaveLevelInfoToLocal() {
        // An empty list is not stored, so a previously stored list stays.
        if (saveInfo.Count > 0) {
            string json = JsonMapper.ToJson(saveInfo);
            Save("PlayerLevelSaveInfo", json);
        }
    }

    private void SortSaveInfo() {
        if (saveInfo.Count > 1) {
            saveInfo.Sort((a, b) => {
                // Entries of the same kind compare by id. Mixed kinds compare by page, so 20001 on
                // page 1 sorts before 10011 on page 2. On the same page the mysterious level sorts
                // after the normal ones, as it is played after them.
                if ((a.IsMysteriousLevel() && b.IsMysteriousLevel())
                    || (!a.IsMysteriousLevel() && !b.IsMysteriousLevel())) {
                    if (a.id > b.id) {
                        return 1;
                    } else if (a.id == b.id) {
                        return 0;
                    } else {
                        return -1;
                    }
                }
                if (a.IsMysteriousLevel() && !b.IsMysteriousLevel()) {
                    if (a.GetLevelPageNum() >= b.GetLevelPageNum()) {
                        return 1;
                    } else {
                        return -1;
                    }
                }
                if (a.GetLevelPageNum() > b.GetLevelPageNum()) {
                    return 1;
                } else {
                    return -1;
                }
            });
        }
    }

    private void UnlockPassAchievement(int id, int star) {
        double total = 100;
        // The first level reports achievement001, and also achievement002 when it earns any star.
        // An id from 20000 to 39999 reports the achievement numbered id % 20000 + 2, padded to
        // three digits, so 20003 reports achievement005.
        if (id == LevelData.NORMAL + 1) {
            ReportProgress("achievement001", total);
            if (star > 0) {
                ReportProgress("achievement002", total);
            }
        } else if (id / LevelData.MYSTERY == 1) {
            int index = (id % LevelData.MYSTERY) + 2;
            string achievementId = "achievement" + index.ToString("D3");
            ReportProgress(achievementId, total);
        }
    }

    private void ReportProgress(string id, double d) {
        GameCenterManager.GetInstance().ReportProgress(id, d, null);
    }

    private void UnlockStarAchievement() {
        // Reports the star total and its half and third as progress values: 45 stars give 45, 22.5
        // and 15.
        int star = GetCollectedStars();
        double d = star;
        double d1 = star / 2.0;
        double d2 = star / 3.0;
        ReportProgress("achievement101", d);
        ReportProgress("achievement102", d1);
        ReportProgress("achievement103", d2);
    }

    public int GetCollectedStars() {
        // Adds up the stars of every entry, passed or not; an empty list gives 0.
        int star = 0;
        if (saveInfo.Count > 0) {
            for (int i = 0; i < saveInfo.Count; i++) {
                star += saveInfo[i].star;
            }
        }
        return star;
    }
}
