/*
 * Drives a branching interactive story held in one video whose clips sit at fixed millisecond
 * offsets. FixedUpdate polls the playback position each physics step and, when it falls in the
 * short gap after a clip, pauses the player and opens the question, result, judge or final panel
 * for that point; the isDone flag stops that from repeating until playback resumes. Button and
 * head-gesture handlers hide the panel and start the Delay coroutine, which seeks just past the
 * chosen clip's start, plays and clears isDone. Video events return to the character choice on the
 * first frame and when playback finishes.
 */
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 可交互视频播放器
/// </summary>
public class InteractivePlayerManager : MonoBehaviour
{
    //播放器
    public RenderHeads.Media.AVProVideo.MediaPlayer player;
    //黑色背景
    public GameObject blackBackGround;
    //选角面板
    public GameObject PersonChoosePanel;
    //问题面板（1）
    public GameObject QuestionOne;
    //问题面板（2）
    public GameObject QuestionTwo;
    //问题面板（3）
    public GameObject QuestionThree;
    //配合点头摇头的面板
    public GameObject JudgePanel;
    //回答结果面板
    public GameObject ResultPanel;
    //最终结果面板
    public GameObject FinalPanel;
    //回答结果面板（下一题）
    public Button btnResultNextQuestion;
    //回答结果面板（重选答案）
    public Button btnResultReselectAnswer;
    //回答结果面板（重选主角）
    public Button btnResultReselectPerson;
    //最终结果面板（查看结果）
    public Button btnFinalViewResult;
    //最终结果面板（重选答案）
    public Button btnFinalReselectAnswer;
    //最终结果面板（重选主角）
    public Button btnFinalReselectPerson;
    //配合点头摇头面板（点头）
    public Button btnYes;
    //配合点头摇头面板（摇头）
    public Button btnNo;
    //当前播放时间
    private float currentTime;
    //当前是否已经播放加载过(防止重复加载）
    private bool isDone;
    //时间间隔
    private float timer = 5f;

    //视频播放的定时点结构
    public struct Plot
    {
        /// <summary>
        /// Positions in milliseconds, the unit GetCurrentTimeMs reports and Seek takes. Each
        /// FixedUpdate window opens a set offset after an endTime and closes at or before the next
        /// clip's beginTime.
        /// </summary>
        public int beginTime;
        public int endTime;
    };

    //视频的播放定时点，用来判断视频播放进度，人物1正反面，人物2正反面，人物3正反面
    /*******************人物1***********************/
    Plot P1_Q1 = new Plot { beginTime = 0, endTime = 16 * 1000 };
    /// <summary>
    /// Character one's layout: question 0–16 s, its two answers 19–32 s and 34–43 s, second
    /// question 46–54 s, its answers 58–64 s and 66–74 s. Its end clip sits after character
    /// three's, at 214–225 s.
    /// </summary>
    Plot P1_Q1_R1 = new Plot { beginTime = 19 * 1000, endTime = 32 * 1000 };
    Plot P1_Q1_R2 = new Plot { beginTime = 34 * 1000, endTime = 43 * 1000 };
    Plot P1_Q2 = new Plot { beginTime = 46 * 1000, endTime = 54 * 1000 };
    Plot P1_Q2_R1 = new Plot { beginTime = 58 * 1000, endTime = 64 * 1000 };
    Plot P1_Q2_R2 = new Plot { beginTime = 66 * 1000, endTime = 74 * 1000 };
    Plot P1_End = new Plot { beginTime = 214 * 1000, endTime = 225 * 1000 };
    /*******************人物1***********************/

    /*******************人物2***********************/
    Plot P2_Q1 = new Plot { beginTime = 76 * 1000, endTime = 87 * 1000 };
    /// <summary>
    /// Character two spans 76–134 s, and its second answer to the second question starts half a
    /// second past 124 s, at 124500 ms. Its end clip, 225–230 s, is the last clip in the file.
    /// </summary>
    Plot P2_Q1_R1 = new Plot { beginTime = 90 * 1000, endTime = 94 * 1000 };
    Plot P2_Q1_R2 = new Plot { beginTime = 97 * 1000, endTime = 102 * 1000 };
    Plot P2_Q2 = new Plot { beginTime = 105 * 1000, endTime = 113 * 1000 };
    Plot P2_Q2_R1 = new Plot { beginTime = 117 * 1000, endTime = 122 * 1000 };
    Plot P2_Q2_R2 = new Plot { beginTime = 124 * 1000 + 500, endTime = 134 * 1000 };
    Plot P2_End = new Plot { beginTime = 225 * 1000, endTime = 230 * 1000 };
    /*******************人物2***********************/

    /*******************人物3***********************/
    Plot P3_Q1 = new Plot { beginTime = 136 * 1000, endTime = 145 * 1000 };
    /// <summary>
    /// Character three spans 136–199 s, and its end clip at 202–214 s runs straight into character
    /// one's, which begins at 214000 ms.
    /// </summary>
    Plot P3_Q1_R1 = new Plot { beginTime = 147 * 1000, endTime = 156 * 1000 };
    Plot P3_Q1_R2 = new Plot { beginTime = 159 * 1000, endTime = 166 * 1000 };
    Plot P3_Q2 = new Plot { beginTime = 168 * 1000, endTime = 175 * 1000 };
    Plot P3_Q2_R1 = new Plot { beginTime = 178 * 1000, endTime = 186 * 1000 };
    Plot P3_Q2_R2 = new Plot { beginTime = 188 * 1000, endTime = 199 * 1000 };
    Plot P3_End = new Plot { beginTime = 202 * 1000, endTime = 214 * 1000 };
    /*******************人物3***********************/

    //初始化 
    void Awake()
    {

        // A player not assigned in the Inspector is taken from this same GameObject, and
        // OnVideoEvent is then subscribed to its events.
        if (player == null)
        {
            player = GetComponent<MediaPlayer>();
        }
        player.Events.AddListener(OnVideoEvent);
    }

    void OnEnable()
    {
        // Runs on each enable of this component, not only the first.
        InitVRModule();

    }

    /// <summary>
    /// 初始化VR模式
    /// </summary>
    private void InitVRModule()
    {
        //创建VR模块
        BaseVRModule vrModule = BaseVRModule.SetupVRModule();
        //启用VR
        vrModule.EnableVR(true);
        //设置常规模式 将位置设置为(0,0,0)
        vrModule.SetPosition(Vector3.zero);
    }

    //视频播放事件
    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        // Only two events act: FirstFrameReady parks the video at the start behind the character
        // choice, and FinishedPlaying does the same once the file runs out.
        switch (et)
        {
            case MediaPlayerEvent.EventType.ReadyToPlay:
                break;
            case MediaPlayerEvent.EventType.Started:
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                OnReady();
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                OnReselectPerson();
                break;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Turns on the gesture components on the Cardboard head; the gesture flag itself is
        // switched off further down, so nods and shakes are only acted on after a judge panel
        // enables it.
        HeadGestureEnabled(true);
        //面板
        blackBackGround.transform.Find("Canvas").gameObject.SetActive(true);
        PersonChoosePanel = blackBackGround.transform.Find("Canvas/ChoosePanel").gameObject;
        //选择不同的人物会跳到不同的片段
        PersonChoosePanel.SetActive(false);
        // The character buttons and the A/B buttons of each first question get fixed listeners
        // here; the result and final panel buttons are only looked up, because their listeners are
        // rebound per character each time those panels open.
        PersonChoosePanel.transform.Find("P1").GetComponent<Button>().onClick.AddListener(ChoosePersonOne);
        PersonChoosePanel.transform.Find("P2").GetComponent<Button>().onClick.AddListener(ChoosePersonTwo);
        PersonChoosePanel.transform.Find("P3").GetComponent<Button>().onClick.AddListener(ChoosePersonThree);
        //第一个角色的第一段问题

        QuestionOne = blackBackGround.transform.Find("Canvas/QuestionOne").gameObject;
        QuestionOne.SetActive(false);
        QuestionOne.transform.Find("btnA").GetComponent<Button>().onClick.AddListener(OnP1Q1R1);
        QuestionOne.transform.Find("btnB").GetComponent<Button>().onClick.AddListener(OnP1Q1R2);
        //第二个角色的第一段问题
        QuestionTwo = blackBackGround.transform.Find("Canvas/QuestionTwo").gameObject;
        QuestionTwo.SetActive(false);
        QuestionTwo.transform.Find("btnA").GetComponent<Button>().onClick.AddListener(OnP2Q1R1);
        QuestionTwo.transform.Find("btnB").GetComponent<Button>().onClick.AddListener(OnP2Q1R2);
        //第三个角色的第一段问题
        QuestionThree = blackBackGround.transform.Find("Canvas/QuestionThree").gameObject;
        QuestionThree.SetActive(false);
        QuestionThree.transform.Find("btnA").GetComponent<Button>().onClick.AddListener(OnP3Q1R1);
        QuestionThree.transform.Find("btnB").GetComponent<Button>().onClick.AddListener(OnP3Q1R2);
        //配合点头摇头的结果选择
        JudgePanel = blackBackGround.transform.Find("Canvas/JudgePanel").gameObject;
        JudgePanel.SetActive(false);

        //结果面板
        ResultPanel = blackBackGround.transform.Find("Canvas/ResultPanel").gameObject;
        btnResultNextQuestion = ResultPanel.transform.Find("btnNextQuestion").GetComponent<Button>();
        btnResultReselectAnswer = ResultPanel.transform.Find("btnReselectAnswer").GetComponent<Button>();
        btnResultReselectPerson = ResultPanel.transform.Find("btnReselectPerson").GetComponent<Button>();
        ResultPanel.SetActive(false);
        //最终结果面板
        FinalPanel = blackBackGround.transform.Find("Canvas/FinalPanel").gameObject;
        btnFinalViewResult = FinalPanel.transform.Find("btnViewResult").GetComponent<Button>();
        btnFinalReselectAnswer = FinalPanel.transform.Find("btnReselectAnswer").GetComponent<Button>();
        btnFinalReselectPerson = FinalPanel.transform.Find("btnReselectPerson").GetComponent<Button>();
        FinalPanel.SetActive(false);
        //头部手势功能不可用
        if (HeadGestureManager.Instance)
        {
            HeadGestureManager.Instance.EnableHeadGesture(false);
        }
        // Lets the first window that playback reaches open its panel.
        isDone = false;
        //绑定返回按钮事件
        InputManager.OnEscapeClick += OnBackClick;
    }

    private void HeadGestureEnabled(bool enable)
    {
        // Needs the head at this exact path carrying all three components; OnBackClick uses the
        // same switch with false when leaving.
        GameObject headManager = GameObject.Find("Cardboard/CardboardMain/Head");
        headManager.GetComponent<HeadGestureManager>().enabled = enable;
        headManager.GetComponent<HeadGestureDetect>().enabled = enable;
        headManager.GetComponent<AudioSource>().enabled = enable;
    }

    void FixedUpdate()
    {
      
            // When the player or its Control is missing, currentTime keeps its last value and the
            // windows are checked against that.
            if (player != null && player.Control != null)
                {
                    currentTime = player.Control.GetCurrentTimeMs();
                }
            // Region dispatch by position: below 76000 ms is character one, 76000 up to 136000 ms
            // is character two, and from 136000 ms on is character three together with all three
            // end clips.
            if (currentTime < P2_Q1.beginTime)
            {
                //第一个角色的问题选择
                if (currentTime >= P1_Q1.endTime + 1000 && currentTime < P1_Q1_R1.beginTime && !isDone)
                {
                    blackBackGround.SetActive(true);
                    QuestionOne.SetActive(true);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P1_Q1_R1.endTime + 1000 && currentTime < P1_Q1_R2.beginTime && !isDone)
                {
                    // After the first answer, the window is 33000 to 34000 ms. The shared result
                    // panel's buttons are rebound to character one's handlers before the user can
                    // press them.
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP1NextOne, OnP1Q1ReselectAnswer, OnReselectPerson);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P1_Q1_R2.endTime + 1500 && currentTime < P1_Q2.beginTime && !isDone)
                {
                    // After the second answer the gap is 44500 to 46000 ms (43000 plus 1500); the
                    // panel and bindings match the first answer's.
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP1NextOne, OnP1Q1ReselectAnswer, OnReselectPerson);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P1_Q2.endTime + 1000 && currentTime < P1_Q2_R1.beginTime && !isDone)
                {
                    // The second question is answered by head gesture in the 55000 to 58000 ms
                    // window. The nod and shake handlers are added and gestures enabled; whichever
                    // fires removes both subscriptions and switches gestures off again.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
               
                    HeadGestureManager.Instance.OnNod += OnP1Q2Yes;
                    HeadGestureManager.Instance.OnShake += OnP1Q2No;
                    HeadGestureManager.Instance.EnableHeadGesture(true);
                    blackBackGround.SetActive(true);
                    JudgePanel.SetActive(true);
                }
                else if (currentTime >= P1_Q2_R1.endTime + 800 && currentTime < P1_Q2_R2.beginTime && !isDone)
                {
                    // The final panel follows either gesture answer: 64800 to 66000 ms after the
                    // first, 74500 to 76000 ms after the second. View Result leads to character
                    // one's end clip.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
              
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP1Result, OnP1Q2ReselectAnswer, OnReselectPerson);

                }
                else if (currentTime >= P1_Q2_R2.endTime + 500 && currentTime < P2_Q1.beginTime && !isDone)
                {
                    // The upper bound is character two's start, the edge of this region.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                  
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP1Result, OnP1Q2ReselectAnswer, OnReselectPerson);
                }

                //第二个角色的问题选择
            }
            else if (currentTime >= P2_Q1.beginTime && currentTime < P3_Q1.beginTime)
            {
                // Character two's question window is 88000 to 90000 ms.
                if (currentTime >= P2_Q1.endTime + 1000 && currentTime < P2_Q1_R1.beginTime && !isDone)
                {
                    blackBackGround.SetActive(true);
                    QuestionTwo.SetActive(true);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P2_Q1_R1.endTime && currentTime < (P2_Q1_R2.beginTime - 500) && !isDone)
                {
                    // Here the result windows open right at the answer's end and close 500 ms
                    // before the next clip: 94000 to 96500 ms after the first answer.
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP2NextOne, OnP2Q1ReselectAnswer, OnReselectPerson);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P2_Q1_R2.endTime && currentTime < (P2_Q2.beginTime - 500) && !isDone)
                {
                    // The second answer ends at 102000 ms and its window closes at 104500 ms;
                    // OnP2NextOne's seek to 106000 ms lands past it.
                    isDone = true;
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP2NextOne, OnP2Q1ReselectAnswer, OnReselectPerson);
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P2_Q2.endTime + 1500 && currentTime < P2_Q2_R1.beginTime && !isDone)
                {
                    // Judge window 114500 to 117000 ms (113000 plus 1500), wired to character
                    // two's gesture handlers.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                   
                    HeadGestureManager.Instance.OnNod += OnP2Q2Yes;
                    HeadGestureManager.Instance.OnShake += OnP2Q2No;
                    HeadGestureManager.Instance.EnableHeadGesture(true);
                    blackBackGround.SetActive(true);
                    JudgePanel.SetActive(true);
                }
                else if (currentTime >= P2_Q2_R1.endTime + 500 && currentTime < P2_Q2_R2.beginTime && !isDone)
                {
                    // Final panel windows: 122500 to 124500 ms after the nod answer, 134500 to
                    // 136000 ms after the shake answer.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP2Result, OnP2Q2ReselectAnswer, OnReselectPerson);

                }
                else if (currentTime >= P2_Q2_R2.endTime + 500 && currentTime < P3_Q1.beginTime && !isDone)
                {
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
           
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP2Result, OnP2Q2ReselectAnswer, OnReselectPerson);
                }

                //第三个角色的问题选择
            }
            else if (currentTime >= P3_Q1.beginTime)
            {
                // Character three: question window 146000 to 147000 ms, result windows 156500 to
                // 159000 ms and 166500 to 168000 ms.
                if (currentTime >= P3_Q1.endTime + 1000 && currentTime < P3_Q1_R1.beginTime && !isDone)
                {
                    blackBackGround.SetActive(true);
                    QuestionThree.SetActive(true);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P3_Q1_R1.endTime + 500 && currentTime < P3_Q1_R2.beginTime && !isDone)
                {
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP3NextOne, OnP3Q1ReselectAnswer, OnReselectPerson);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P3_Q1_R2.endTime + 500 && currentTime < P3_Q2.beginTime && !isDone)
                {
                    blackBackGround.SetActive(true);
                    ResultPanel.SetActive(true);
                    ResetResultListeners(OnP3NextOne, OnP3Q1ReselectAnswer, OnReselectPerson);
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                }
                else if (currentTime >= P3_Q2.endTime + 1200 && currentTime < P3_Q2_R1.beginTime && !isDone)
                {
                    // Judge window 176200 to 178000 ms.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
               
                    HeadGestureManager.Instance.OnNod += OnP3Q2Yes;
                    HeadGestureManager.Instance.OnShake += OnP3Q2No;
                    HeadGestureManager.Instance.EnableHeadGesture(true);
                    blackBackGround.SetActive(true);
                    JudgePanel.SetActive(true);
                }
                else if (currentTime >= P3_Q2_R1.endTime + 1100 && currentTime < P3_Q2_R2.beginTime && !isDone)
                {
                    // Final panel after the nod answer opens between 187100 and 188000 ms.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                   
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP3Result, OnP3Q2ReselectAnswer, OnReselectPerson);
                }
                else if (currentTime >= P3_Q2_R2.endTime + 1200 && currentTime < P3_Q2_R2.endTime + 1500 && !isDone)
                {
                    // Unlike the other final windows this one closes on a fixed offset, not the
                    // next clip's start: 200200 to 200500 ms, ahead of character three's end clip
                    // at 202000 ms.
                    isDone = true;
                    if (player)
                    {
                        player.Pause();
                    }
                   
                    blackBackGround.SetActive(true);
                    FinalPanel.SetActive(true);
                    ResetFinalListeners(OnP3Result, OnP3Q2ReselectAnswer, OnReselectPerson);
                }
                // Character three's and character one's end clips each lead back to the character
                // choice when they end; character two's is the last clip of the file.
                else if ((currentTime >= P3_End.endTime - 300 && currentTime < P3_End.endTime + 500)
                    || (currentTime >= P1_End.endTime - 300 && currentTime < P1_End.endTime + 500))
                {
                    // These end windows, 213700 to 214500 ms and 224700 to 225500 ms, do not check
                    // isDone; OnReselectPerson seeks to 0, which takes playback out of them once
                    // the seek lands.
                    player.Pause();
                    OnReselectPerson();
                }
            }
        }

    /// <summary>
    /// 重新设定结果面板按钮绑定事件
    /// </summary>
    /// <param name="OnNextQues">下一题绑定的事件</param>
    /// <param name="OnReselectAnswer">重新选择回答绑定的事件</param>
    /// <param name="OnRselectPerson">重新选择角色绑定的事件</param>
    private void ResetResultListeners(UnityEngine.Events.UnityAction OnNextQues, UnityEngine.Events.UnityAction OnReselectAnswer, UnityEngine.Events.UnityAction OnRselectPerson)
    {
        // The result panel is shared by all three characters. Clearing first leaves exactly one
        // handler on each button, the one for the current character.
        btnResultNextQuestion.onClick.RemoveAllListeners();
        btnResultReselectAnswer.onClick.RemoveAllListeners();
        btnResultReselectPerson.onClick.RemoveAllListeners();
        //重新绑定
        btnResultNextQuestion.onClick.AddListener(OnNextQues);
        btnResultReselectAnswer.onClick.AddListener(OnReselectAnswer);
        btnResultReselectPerson.onClick.AddListener(OnRselectPerson);
    }


    /// <summary>
    /// 重新设定最终结果面板按钮绑定事件
    /// </summary>
    /// <param name="OnViewResult">查看结果绑定的事件</param>
    /// <param name="OnReselectAnswer">重新选择回答绑定的事件</param>
    /// <param name="OnRselectPerson">重新选择角色绑定的事件</param>
    private void ResetFinalListeners(UnityEngine.Events.UnityAction OnViewResult, UnityEngine.Events.UnityAction OnReselectAnswer, UnityEngine.Events.UnityAction OnRselectPerson)
    {
        // Same clear-then-bind as the result panel, so each final button carries only the current
        // character's handler.
        btnFinalViewResult.onClick.RemoveAllListeners();
        btnFinalReselectAnswer.onClick.RemoveAllListeners();
        btnFinalReselectPerson.onClick.RemoveAllListeners();
        //重新绑定
        btnFinalViewResult.onClick.AddListener(OnViewResult);
        btnFinalReselectAnswer.onClick.AddListener(OnReselectAnswer);
        btnFinalReselectPerson.onClick.AddListener(OnRselectPerson);
    }

    /// <summary>
    /// 第一个角色
    /// </summary>
    public void ChoosePersonOne()
    {
        PersonChoosePanel.SetActive(false);
        // Character one starts at 0 ms; Delay seeks there, plays and hides the background.
        StartCoroutine(Delay(P1_Q1.beginTime));
    }
    /// <summary>
    /// 第二个角色
    /// </summary>
    public void ChoosePersonTwo()
    {
        PersonChoosePanel.SetActive(false);
        // Seeks to 76300 ms, 300 ms into character two's question clip.
        StartCoroutine(Delay(P2_Q1.beginTime + 300));
     }

    /// <summary>
    /// 第三个角色
    /// </summary>
    public void ChoosePersonThree()
    {
        PersonChoosePanel.SetActive(false);
        StartCoroutine(Delay(P3_Q1.beginTime + 400));
        // The background is hidden right away here, while for the other characters Delay hides it
        // when the seek ends.
        blackBackGround.SetActive(false);
    }

    /// <summary>
    /// 重新选角的回调
    /// </summary>
    public void OnReselectPerson()
    {
            // Returns to the character choice from any point: both result panels close, and the
            // video is paused before and after the seek to 0. isDone is left as is; Delay clears
            // it once a character is chosen.
            ResultPanel.SetActive(false);
            FinalPanel.SetActive(false);
            PersonChoosePanel.SetActive(true);
            blackBackGround.SetActive(true);
            player.Pause();
            player.Control.Seek(0);
            player.Pause();
    }

    /// <summary>
    /// 第一个角色下一题
    /// </summary>
    public void OnP1NextOne()
    {
        // Continues to the second question at 46300 ms, past the 46000 ms bound of the result
        // windows. Without a player or Control the seek is skipped, leaving the panel hidden and
        // the video paused.
        ResultPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P1_Q2.beginTime + 300));
            }
        }
    }
    /// <summary>
    /// 第一个角色重新选择回答
    /// </summary>
    public void OnP1Q1ReselectAnswer()
    {
        // No seek: the video stays paused and isDone stays true, so FixedUpdate opens nothing
        // while the question is shown again.
        ResultPanel.SetActive(false);
        QuestionOne.SetActive(true);
    }

    /// <summary>
    /// 第一个角色前半段结果
    /// </summary>
    public void OnP1Result()
    {
        // Both panels are closed because this can run from the final panel, reached after either
        // gesture answer.
        ResultPanel.SetActive(false);
        FinalPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                // P1_End begins where P3_End ends, so playback resumes 600 ms in, past the window
                // after P3_End that leads back to the character choice.
                StartCoroutine(Delay(P1_End.beginTime + 600));
            }
        }
    }

    /// <summary>
    /// 第一个角色后半段重新选择回答
    /// </summary>
    public void OnP1Q2ReselectAnswer()
    {
        // Reopens the gesture question without seeking. The final panel is only reached after a
        // gesture handler removed both subscriptions, so adding them again leaves one of each.
        FinalPanel.SetActive(false);
        JudgePanel.SetActive(true);
        HeadGestureManager.Instance.OnNod += OnP1Q2Yes;
        HeadGestureManager.Instance.OnShake += OnP1Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(true);
    }

    /// <summary>
    /// Answer A plays the first answer clip from 19300 ms, just past the question window that ends
    /// at 19000 ms.
    /// </summary>
    public void OnP1Q1R1()
    {
            QuestionOne.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    StartCoroutine(Delay(P1_Q1_R1.beginTime + 300));
                }
            }
    }

    /// <summary>
    /// Answer B skips the first answer clip and starts the second at 34300 ms.
    /// </summary>
    public void OnP1Q1R2()
    {
            QuestionOne.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    StartCoroutine(Delay(P1_Q1_R2.beginTime + 300));
                }
            }
    }

    /// <summary>
    /// Nod handler: removes both gesture subscriptions so a later nod or shake cannot reach this
    /// question again, disables gestures, then plays the first answer from 58300 ms.
    /// </summary>
    public void OnP1Q2Yes()
    {
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP1Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP1Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P1_Q2_R1.beginTime + 300));
            }
        }
    }

    /// <summary>
    /// Shake handler: same cleanup as the nod, then the second answer from 66300 ms.
    /// </summary>
    public void OnP1Q2No()
    {
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP1Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP1Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P1_Q2_R2.beginTime + 300));
            }
        }
    }

    /// <summary>
    /// 第二个角色下一题
    /// </summary>
    public void OnP2NextOne()
    {
        ResultPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                // Lands 1000 ms into the second question, at 106000 ms, past the result window
                // that closes at 104500 ms.
                StartCoroutine(Delay(P2_Q2.beginTime + 1000));
            }
        }
    }
    /// <summary>
    /// 第二个角色前半段重新选择回答
    /// </summary>
    public void OnP2Q1ReselectAnswer()
    {
        // Like the other reselect handlers, the video stays paused and no seek happens.
        ResultPanel.SetActive(false);
        QuestionTwo.SetActive(true);
    }
    /// <summary>
    /// 第二个角色前半段结果
    /// </summary>
    public void OnP2Result()
    {
        // Seeks to 225600 ms, past the window after character one's end clip that closes at 225500
        // ms, so character two's end clip plays to the end of the file and FinishedPlaying returns
        // to the choice.
        FinalPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P2_End.beginTime + 600));
            }
        }
    }

    /// <summary>
    /// 第二个角色后半段重新选择回答
    /// </summary>
    public void OnP2Q2ReselectAnswer()
    {
        // Re-adds character two's gesture handlers, which removed themselves when the earlier
        // answer was given.
        FinalPanel.SetActive(false);
        JudgePanel.SetActive(true);
        HeadGestureManager.Instance.OnNod += OnP2Q2Yes;
        HeadGestureManager.Instance.OnShake += OnP2Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(true);
    }

    public void OnP2Q1R1()
    {

            QuestionTwo.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    // First answer from 90300 ms, past the question window that closes at 90000
                    // ms.
                    StartCoroutine(Delay(P2_Q1_R1.beginTime + 300));
                }
            }
    }

    public void OnP2Q1R2()
    {

            QuestionTwo.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    // The second answer starts 500 ms in, at 97500 ms, past the result window that
                    // closes at 96500 ms.
                    StartCoroutine(Delay(P2_Q1_R2.beginTime + 500));
                }
            }
    }

    public void OnP2Q2Yes()
    {
        // Same cleanup as character one's nod; then the first answer from 117300 ms.
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP2Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP2Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P2_Q2_R1.beginTime + 300));
            }
        }
    }

    public void OnP2Q2No()
    {
        // Same cleanup; then the second answer from 124800 ms.
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP2Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP2Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P2_Q2_R2.beginTime + 300));
            }
        }
    }

    /// <summary>
    /// 第三个角色下一题
    /// </summary>
    public void OnP3NextOne()
    {
        ResultPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                // Second question from 168300 ms, past the result window that closes at 168000 ms.
                StartCoroutine(Delay(P3_Q2.beginTime + 300));
            }
        }
    }
    /// <summary>
    /// 第三个角色前半段重新选择回答
    /// </summary>
    public void OnP3Q1ReselectAnswer()
    {
        ResultPanel.SetActive(false);
        QuestionThree.SetActive(true);
    }
    /// <summary>
    /// 第三个角色前半段结果
    /// </summary>
    public void OnP3Result()
    {
        FinalPanel.SetActive(false);
        if (player)
        {
            if (player.Control != null)
            {
                // Character three's end clip from 202300 ms; the end window at 213700 ms brings
                // back the character choice before character one's end clip begins.
                StartCoroutine(Delay(P3_End.beginTime + 300));
            }
        }
    }

    /// <summary>
    /// 第三个角色后半段重新选择回答
    /// </summary>
    public void OnP3Q2ReselectAnswer()
    {
        FinalPanel.SetActive(false);
        JudgePanel.SetActive(true);
        // Re-adds character three's gesture handlers for another answer.
        HeadGestureManager.Instance.OnNod += OnP3Q2Yes;
        HeadGestureManager.Instance.OnShake += OnP3Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(true);
    }

    public void OnP3Q1R1()
    {

            QuestionThree.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    // First answer from 147300 ms.
                    StartCoroutine(Delay(P3_Q1_R1.beginTime + 300));
                }
            }
    }

    public void OnP3Q1R2()
    {

            QuestionThree.SetActive(false);
            if (player)
            {
                if (player.Control != null)
                {
                    // Second answer from 159300 ms.
                    StartCoroutine(Delay(P3_Q1_R2.beginTime + 300));
                }
            }
    }

    public void OnP3Q2Yes()
    {
        // Cleanup as in the other gesture handlers; then the first answer from 178300 ms.
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP3Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP3Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P3_Q2_R1.beginTime + 300));
            }
        }
    }

    public void OnP3Q2No()
    {
        // Cleanup; then the second answer from 188300 ms.
        JudgePanel.SetActive(false);
        HeadGestureManager.Instance.OnNod -= OnP3Q2Yes;
        HeadGestureManager.Instance.OnShake -= OnP3Q2No;
        HeadGestureManager.Instance.EnableHeadGesture(false);
        if (player)
        {
            if (player.Control != null)
            {
                StartCoroutine(Delay(P3_Q2_R2.beginTime + 300));
            }
        }
    }

    //启动播放
    public void Play()
    {
        // Opens the URL chosen in AppConst with auto-play on; the FirstFrameReady event that
        // follows pauses it behind the character choice.
        player.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, AppConst.selectedVideoData.selectedUrl, true);
    }

    //播放器准备完毕，回到选角
    public void OnReady()
    {
        // Pauses first; OnReselectPerson then seeks to 0 and shows the choice panel.
        player.Pause();
        OnReselectPerson();
    }

    //视频具体进度控制
    private IEnumerator Delay(float seek)
    {
        // Play and the isDone reset wait until IsSeeking is false, so while the seek runs
        // FixedUpdate cannot treat the old position, still inside its window, as a fresh one.
        player.Control.Seek(seek);
        while (player.Control.IsSeeking())
        {
            yield return null;
        }
        player.Play();
        isDone = false;
        blackBackGround.SetActive(false);
    }

    //触发返回按钮
    private void OnBackClick()
    {
        // Runs on the escape input subscribed in Start; the head's TypeWriter object and gesture
        // components are switched off before leaving.
        GameObject.Find("Cardboard/CardboardMain/Head/TypeWriter").SetActive(false);
        HeadGestureEnabled(false);
        // Without a player the method stops after the head cleanup and loads no scene.
        if (player == null)
        {
            return;
        }

        // The video is closed before the scene load starts; targetSceneID 1 goes to MainUI, any
        // other value to Start.
        player.CloseVideo();
        //自由漫步
        if (AppConst.selectedVideoData.targetSceneID == 1)
        {
            Singleton<SceneController>.Instance.LoadSceneFadeInOut("MainUI");
        }
        //返回导览
        else
        {
            Singleton<SceneController>.Instance.LoadSceneFadeInOut("Start");
        }
    }
}
