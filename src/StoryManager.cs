/*
 * Plays a scripted story scene. It loads an array of text entries, reveals each one character by
 * character into a UI text, and runs bracketed tags inside the text as commands for the
 * background, character, sound, fades, choices and leaving the scene. Update drives a state
 * machine, and the per-frame reveal in _dispText moves between entries through
 * _progressCurrentText once the player taps. The fade coroutines and the public JumpToLabel return
 * the machine to DISP_TEXT. PlayerPrefs flags for a debug mode and a special story pick which
 * story loads; otherwise LevelManager decides.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine.Serialization;
using UnityEngine.UI;
using uTools;

public class StoryManager : MonoBehaviour
{
    /// <summary>
    /// Update handles FADE_IN and FADE_OUT once each, then moves to STATE_CHANGE_WAITING so the
    /// coroutine is not restarted every frame. NONE, CHOICE_WAITING and STATE_CHANGE_WAITING do
    /// nothing in Update and wait for other code to change state.
    /// </summary>
    public enum STATE
    {
        NONE,
        FADE_IN,
        FADE_OUT,
        DISP_TEXT,
        TAP_WAITING,
        SCENE_CHANGE,
        STATE_CHANGE_WAITING,
        CHOICE_WAITING,
        GO_ENDING,
    }

    public Text messageText;
    public GameObject cursorImage;
    public Image fadeCover;
    public SpriteRenderer bgSprite;
    public AudioSource textAudio;
    public SpriteRenderer faceSprite;
    /// <summary>
    /// Seconds between revealed characters. The textSpeed tag overwrites it at runtime.
    /// </summary>
    public float textDispSec = 0.1F;

    public Sprite waitingFace;
    // ランダム表示される面パターンリスト
    public List<Sprite> randomFaceList;

    /// <summary>
    /// One entry per page shown before a tap; dataIndex indexes into it.
    /// </summary>
    private string[] storyMasterData;
    private string currentTextData;
    private string dispText;
    private int dataIndex;
    /// <summary>
    /// Read position inside currentTextData. It counts tag characters too, while dispText holds
    /// only the visible characters.
    /// </summary>
    private int dispTextCount;
    /// <summary>
    /// Accumulates deltaTime. A wait tag sets it negative, so with wait=1.5 and textDispSec 0.1 the
    /// next character appears after 1.6 seconds.
    /// </summary>
    private float timer;
    /// <summary>
    /// Set by the chara tag; facePosObj is the instance's child named face_pos and anchors the face
    /// sprite.
    /// </summary>
    private GameObject charaObject;
    private GameObject facePosObj;
    private string storyDebugModeStateSaveKey = "storyDebugModeState";
    private string storyDebugModeNoSaveKey = "storyDebugModeNo";
    private bool isPlayVoice = true;

    /// <summary>
    /// Activating the cover before the first frame keeps the scene hidden until a fade tag toggles
    /// its alpha tween.
    /// </summary>
    void Awake()
    {
        // 暗転開始
        fadeCover.gameObject.SetActive(true);
    }

    // === public property ===
    public STATE state { get; set; }

    // === MonoBehaviour ===
    void Start()
    {
        // Selection order: debug mode with its stored number first, then the special-story flag
        // with story -1, otherwise the level's current story.
        if (IsDebugMode())
        {
            storyMasterData = StoryMaster.GetStoryData(GetDebugModeNo());
        }
        else if (PlayerPrefs.GetInt("isPlayRebirthSpecialStory", 0) == 1)
        {
            storyMasterData = StoryMaster.GetStoryData(-1);
        }
        else
        {
            storyMasterData = StoryMaster.GetStoryData(FindObjectOfType<LevelManager>().getCurrentLevelStory());
        }

        // The first entry must be selected before DISP_TEXT starts. _initCurrentText reads entry
        // 0, so the story array needs at least one entry.
        _hideTapCursor();
        _initCurrentText();
        state = STATE.DISP_TEXT;
    }

    void Update()
    {
        switch (state)
        {
            case STATE.FADE_IN:
                // Starting the coroutine by name and leaving this state right away keeps later
                // frames from starting a second fade.
                StartCoroutine("_fadeIn");
                state = STATE.STATE_CHANGE_WAITING;
                break;
            case STATE.FADE_OUT:
                StartCoroutine("_fadeOut");
                state = STATE.STATE_CHANGE_WAITING;
                break;
            case STATE.DISP_TEXT:
                _dispText();
                break;
            case STATE.TAP_WAITING:
                if (Input.GetMouseButtonDown(0))
                {
                    // The tap is only checked while waiting, so taps during the reveal are
                    // ignored.
                    _hideTapCursor();
                    _progressCurrentText();
                }
                break;
            case STATE.CHOICE_WAITING:
                break;
            case STATE.SCENE_CHANGE:
                if (IsDebugMode())
                {
                    // Debug mode is turned off before reloading, so the reloaded scene takes the
                    // normal selection in Start.
                    SetDebugModeState(false);
                    Application.LoadLevel("story");
                }
                else if (PlayerPrefs.GetInt("isPlayRebirthSpecialStory", 0) == 1)
                {
                    // The special-story flag is cleared and saved before the scene changes, so
                    // that story plays once. The story counter then advances like the normal path.
                    PlayerPrefs.SetInt("isPlayRebirthSpecialStory", 0);
                    PlayerPrefs.Save();
                    FindObjectOfType<LevelManager>().incrementCurrentLevelStory();
                    if (GoogleAnalytics.instance)
                    {
                        // After the increment, the counter minus one is the number of the story
                        // that just finished.
                        GoogleAnalytics.instance.SendScreenTitle(
                            "/StoryEnd/" + (FindObjectOfType<LevelManager>().getCurrentLevelStory() - 1));
                    }
                    Application.LoadLevel("scene_manager");
                }
                else
                {
                    FindObjectOfType<LevelManager>().incrementCurrentLevelStory();
                    if (GoogleAnalytics.instance)
                    {
                        GoogleAnalytics.instance.SendScreenTitle(
                            "/StoryEnd/" + (FindObjectOfType<LevelManager>().getCurrentLevelStory() - 1));
                    }
                    Application.LoadLevel("scene_manager");
                }
                break;
            case STATE.GO_ENDING:
                PlayerPrefs.SetInt("isEnd", 1);
                PlayerPrefs.Save();
                Application.LoadLevel("ending");
                break;
            case STATE.STATE_CHANGE_WAITING:
                break;
        }
    }

    // === private method ===
    private void _dispText()
    {
        // Runs every frame, even between characters, so the face follows the character's face_pos.
        _updateFacePos();
        timer += Time.deltaTime;

        if (timer < textDispSec)
        {
            return;
        }
        // At the end of an entry, visible text waits for a tap. An entry holding only tags, such
        // as "[bg=x]", leaves dispText empty and moves on at once.
        if (dispTextCount >= currentTextData.Length)
        {
            if (dispText.Length > 0)
            {
                _resetFaceSprite();
                _showTapCursor();
                state = STATE.TAP_WAITING;
            }
            else
            {
                _progressCurrentText();
            }
            return;
        }
        // Tags do not reset the timer, so the next step also runs on the following frame. Only
        // visible characters and wait tags cause a delay.
        string word = currentTextData.Substring(dispTextCount, 1);
        dispTextCount++;
        switch (word)
        {
            case "[":
                string key = string.Empty;
                string val = string.Empty;
                string mode = "tag";
                bool flag = true;
                // Characters before '=' build the key and characters after it build the value;
                // spaces are dropped and ']' ends the tag. "[bg = room]" gives key "bg" and value
                // "room". Every '[' must be closed by ']' within the same entry.
                while (flag)
                {
                    string s = currentTextData.Substring(dispTextCount, 1);
                    dispTextCount++;
                    switch (s)
                    {
                        case "=":
                            mode = "param";
                            break;
                        case " ":
                            break;
                        case "]":
                            flag = false;
                            break;
                        default:
                            if (mode == "tag")
                            {
                                key += s;
                            }
                            else
                            {
                                val += s;
                            }
                            break;
                    }
                }
                switch (key)
                {
                    case "wait":
                        float waitSec = float.Parse(val);
                        // A negative timer pushes back the next character by the wait length on
                        // top of textDispSec.
                        timer = waitSec * -1;
                        _resetFaceSprite();
                        break;
                    case "bg":
                        bgSprite.sprite = Resources.Load<Sprite>("Sprite/bg/" + val);
                        break;
                    case "chara":
                        // キャラ表示
                        GameObject prefab = (GameObject)Resources.Load("Prefab/chara_story/" + val);
                        // The new character is created before the old one is destroyed. facePosObj
                        // keeps the last child named face_pos.
                        Vector3 pos = new Vector3(0, 0, -1);
                        GameObject obj = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
                        Destroy(charaObject);
                        charaObject = obj;
                        Transform[] ts = charaObject.GetComponentsInChildren<Transform>();
                        foreach (Transform t in ts)
                        {
                            if (t.gameObject.name == "face_pos")
                            {
                                facePosObj = t.gameObject;
                            }
                        }
                        _updateFacePos();
                        _resetFaceSprite();
                        break;
                    case "se":
                        AudioManager.Instance.PlaySe(val, 1f);
                        break;
                    case "bgm":
                        AudioManager.Instance.PlayBgm(val);
                        break;
                    case "bgmFadeOut":
                        AudioManager.Instance.StopBgm();
                        break;
                    case "bgmCrossFade":
                        AudioManager.Instance.PlayBgmCrossFade(val);
                        break;
                    case "bgmStop":
                        AudioManager.Instance.StopBgmImmediately();
                        break;
                    case "fadeOut":
                        // Leaving DISP_TEXT pauses the rest of the entry until the fade coroutine
                        // sets DISP_TEXT again.
                        state = STATE.FADE_OUT;
                        break;
                    case "fadeIn":
                        state = STATE.FADE_IN;
                        break;
                    case "storyEnd":
                        // Ends the story at once, even if entries remain.
                        state = STATE.SCENE_CHANGE;
                        break;
                    case "ending":
                        state = STATE.GO_ENDING;
                        break;
                    case "choice":
                        // choice表示
                        Instantiate((GameObject)Resources.Load("Prefab/ui/" + val));
                        // Within this class only JumpToLabel sets state again from here, unless
                        // other code sets the public state property.
                        state = STATE.CHOICE_WAITING;
                        break;
                    case "label":
                        // 処理は特にない
                        break;
                    case "textSpeed":
                        textDispSec = float.Parse(val);
                        break;
                    case "voiceFlag":
                        isPlayVoice = Boolean.Parse(val);
                        break;
                }
                break;
            default:
                // The blip plays before visible characters 1, 3, 5 and so on, with a random pitch
                // from 0.9 to 1.1.
                if (dispText.Length % 2 == 0 && isPlayVoice)
                {
                    textAudio.pitch = UnityEngine.Random.Range(0.9F, 1.1F);
                    textAudio.PlayOneShot(textAudio.clip);
                }
                // dispTextCount was already incremented, so index dispTextCount - 1 is the
                // character just read.
                dispText += currentTextData.Substring(dispTextCount - 1, 1);
                messageText.text = dispText;
                timer = 0;
                // The face changes with every visible character and goes back to waitingFace on
                // waits and at the end of an entry.
                _updateFaceSprite();
                break;
        }
    }

    private void _initCurrentText()
    {
        _resetDispText();
        dataIndex = 0;
        currentTextData = storyMasterData[dataIndex];
    }

    private void _progressCurrentText()
    {
        _resetDispText();
        dataIndex++;
        // Same as dataIndex < Length. With 3 entries, index 2 is the last one; the next call makes
        // it 3 and ends the story.
        if (storyMasterData.Length >= (dataIndex + 1))
        {
            // 次のテキストデータに進む
            currentTextData = storyMasterData[dataIndex];
            state = STATE.DISP_TEXT;
        }
        else
        {
            // ストーリー終了
            state = STATE.SCENE_CHANGE;
        }
    }

    /// <summary>
    /// Clears both the buffer and the on-screen text, and resets the read position and timer for a
    /// fresh entry.
    /// </summary>
    private void _resetDispText()
    {
        timer = 0;
        dispTextCount = 0;
        dispText = string.Empty;
        messageText.text = string.Empty;
    }

    private void _showTapCursor()
    {
        cursorImage.SetActive(true);
    }

    private void _hideTapCursor()
    {
        cursorImage.SetActive(false);
    }

    /// <summary>
    /// randomFaceList needs at least one sprite different from the current face, or this loop keeps
    /// drawing indices.
    /// </summary>
    private void _updateFaceSprite()
    {
        // ランダムで次の面を選択するが、直前と同じ面にならないようにする
        while (true)
        {
            int index = UnityEngine.Random.Range(0, randomFaceList.Count);
            if (randomFaceList[index] != faceSprite.sprite)
            {
                faceSprite.sprite = randomFaceList[index];
                break;
            }
        }
    }

    private void _resetFaceSprite()
    {
        faceSprite.sprite = waitingFace;
    }

    /// <summary>
    /// Both fade coroutines do the same thing: toggle the cover's alpha tween and resume text after
    /// its duration. Which way the alpha moves is up to the tween's toggle.
    /// </summary>
    IEnumerator _fadeIn()
    {
        fadeCover.GetComponent<uTweenAlpha>().Toggle();
        yield return new WaitForSeconds(fadeCover.GetComponent<uTweenAlpha>().duration);
        state = STATE.DISP_TEXT;
    }

    IEnumerator _fadeOut()
    {
        fadeCover.GetComponent<uTweenAlpha>().Toggle();
        yield return new WaitForSeconds(fadeCover.GetComponent<uTweenAlpha>().duration);
        state = STATE.DISP_TEXT;
    }

    /// <summary>
    /// Together with SetDebugModeNo, this stores the values Start reads on the next load. The
    /// parameter hides the state property inside this method.
    /// </summary>
    public void SetDebugModeState(bool state)
    {
        PlayerPrefs.SetInt(storyDebugModeStateSaveKey, state ? 1 : 0);
        PlayerPrefs.Save();
    }

    private bool IsDebugMode()
    {
        return PlayerPrefs.GetInt(storyDebugModeStateSaveKey, 0) == 1;
    }

    public void SetDebugModeNo(int no)
    {
        PlayerPrefs.SetInt(storyDebugModeNoSaveKey, no);
        PlayerPrefs.Save();
    }

    private int GetDebugModeNo()
    {
        return PlayerPrefs.GetInt(storyDebugModeNoSaveKey, 0);
    }

    private void _updateFacePos()
    {
        // Unity's object truthiness skips this when no character exists or it has been destroyed.
        // Copying the scale keeps the face sized like the character.
        if (charaObject && facePosObj)
        {
            faceSprite.transform.position = facePosObj.transform.position;
            faceSprite.transform.localScale = charaObject.transform.localScale;
        }
    }

    /// <summary>
    /// The search starts at the entry after the current one, so a label in the current entry is
    /// never found. Tags in skipped entries are parsed but not run, and their text is not shown.
    /// </summary>
    public void JumpToLabel(string labelName)
    {
        if (GoogleAnalytics.instance)
        {
            GoogleAnalytics.instance.SendScreenTitle("/StoryChoice/" + labelName);
        }
        // 次のテキストデータへ
        while (true)
        {
            _resetDispText();
            dataIndex++;
            if (storyMasterData.Length >= (dataIndex + 1))
            {
                currentTextData = storyMasterData[dataIndex];

                // Visible characters are skipped here; only bracketed tags are parsed, with the
                // same key and value rules as _dispText.
                while (true)
                {
                    if (dispTextCount >= currentTextData.Length)
                    {
                        break;
                    }
                    string word = currentTextData.Substring(dispTextCount, 1);
                    dispTextCount++;
                    if (word == "[")
                    {
                        string key = string.Empty;
                        string val = string.Empty;
                        string mode = "tag";
                        bool flag = true;
                        while (flag)
                        {
                            string s = currentTextData.Substring(dispTextCount, 1);
                            dispTextCount++;
                            switch (s)
                            {
                                case "=":
                                    mode = "param";
                                    break;
                                case " ":
                                    break;
                                case "]":
                                    flag = false;
                                    break;
                                default:
                                    if (mode == "tag")
                                    {
                                        key += s;
                                    }
                                    else
                                    {
                                        val += s;
                                    }
                                    break;
                            }
                        }
                        // The comparison is exact and case-sensitive. Spaces are dropped, so
                        // "[label = a]" matches "a".
                        if (key == "label" && val == labelName)
                        {
                            // The reveal resumes right after the label tag in this entry;
                            // _resetDispText has already cleared the timer and the text.
                            state = STATE.DISP_TEXT;
                            return;
                        }
                    }
                }
            }
            else
            {
                // ストーリー終了
                state = STATE.SCENE_CHANGE;
                // With no matching label, the scan runs past the last entry and the story ends.
                break;
            }
        }
    }
}
