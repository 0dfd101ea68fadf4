/*
 * Runs one stage session: it registers itself in GameDate on Awake, starts intro-then-loop BGM,
 * counts play time into TimeText, and toggles pause on Escape. Once DidGoal is set, it stores the
 * best time and stage unlock in GameDate and saves PlayerPrefs. The public retry, menu, next-stage
 * and quit methods each call Continue first, so the time scale is back to 1 before a coroutine
 * loads the scene and feeds progress to a loading UI.
 */
using Game.InputControl;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.GameSystem
{
    public class GameMaster : MonoBehaviour
    {
        AsyncOperation async;
        [SerializeField]
        GameObject UIForLoding;
        [SerializeField]
        GameObject Menu;
        [SerializeField]
        Text TimeText;
        [SerializeField]
        GameObject GoalUI;

        [SerializeField]
        int NowStageNumber;
        [SerializeField]
        string NowStage;
        [SerializeField]
        string NextStage;

        [SerializeField]
        AudioClip intro;
        [SerializeField]
        AudioClip loop;
        [SerializeField]
        AudioSource BGMIntroSource;
        [SerializeField]
        AudioSource BGMLoopSource;


        public bool Purse { get; set; } = false;
        public bool DidGoal { get; set; } = false;
        //ゲーム中かどうか
        public bool IsGameing { get; set; } = true;

        ElapsedTime GameingTime { get; set; } = new ElapsedTime();
        ButtonControler ButtonControler { get; set; }
        LodeUI LodeUI { get; set; }
        void Awake()
        {
            // Set in Awake so that other objects can reach this instance through GameDate by the
            // time their Start runs.
            GameDate.GameMaster = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            ButtonControler = GameDate.ButtonControler;
            // Registers Escape under the key name "Purse", which Update then checks for a pushed
            // state.
            ButtonControler.AddCheckKey("Purse", KeyCode.Escape);

            Menu.SetActive(false);
            GoalUI.SetActive(false);

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            BGMIntroSource.clip = intro;
            BGMLoopSource.clip = loop;

            BGMIntroSource.PlayScheduled(AudioSettings.dspTime);
            // The loop clip starts exactly when the intro ends, since the intro's length in
            // seconds is samples divided by frequency; for example, 441000 samples at 44100 Hz
            // starts the loop 10 seconds later.
            BGMLoopSource.PlayScheduled(AudioSettings.dspTime + (float)intro.samples / intro.frequency);

        }

        // Update is called once per frame
        void Update()
        {
            // While DidGoal stays true, this branch runs every frame and returns early, so the
            // timer stops and pause input is ignored.
            if (DidGoal)
            {
                GoalUI.SetActive(true);

                var ft = new ElapsedTime(GameDate.StageTime[NowStageNumber - 1]);
                // The stored record for this stage, at index NowStageNumber - 1, is replaced only
                // when the new time is faster.
                if(GameingTime < ft)//速度更新
                {
                    var T = GameDate.StageTime;
                    T[NowStageNumber - 1] = GameingTime.ToString();
                    GameDate.StageTime = T;
                }
                // Raises AllowStage to this stage's number unless it is already higher, and only
                // for stages below 3; finishing stage 2 with AllowStage 1 sets it to 2.
                if(GameDate.AllowStage<=NowStageNumber && NowStageNumber < 3)
                {
                    GameDate.AllowStage = NowStageNumber;
                }

                PlayerPrefs.Save();

                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = true;
                return;
            }
            if (ButtonControler["Purse"].KeyState == KeyState.pushed)
            {
                if (Purse)
                {
                    Continue();
                }
                else
                {
                    GamePurse();
                }
            }
            // Counts only while playing, and Time.deltaTime is also 0 while Time.timeScale is 0.
            if (IsGameing)
            {
                GameingTime.AddSecondTime(Time.deltaTime);

                TimeText.text = GameingTime.ToString();
            }
        }

        public void GamePurse()
        {
            Menu.SetActive(true);
            Purse = true;

            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
            IsGameing = false;
            // Freezes anything driven by scaled time until Continue sets the scale back to 1.
            Time.timeScale = 0;
        }
        public void Continue()
        {
            Menu.SetActive(false);
            Purse = false;

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            IsGameing = true;
            // Clearing DidGoal here also takes Update out of its goal branch.
            DidGoal = false;
            Time.timeScale = 1;
        }
        public void GameReset()
        {
            Resources.UnloadUnusedAssets();
            Continue();
            LodeUI = Instantiate(UIForLoding).GetComponent<LodeUI>();
            // The coroutine is started by its name, so this string must match the LoadScene
            // method.
            StartCoroutine("LoadScene", NowStage);
        }
        public void ReturnMenu()
        {
            Resources.UnloadUnusedAssets();
            Continue();
            LodeUI = Instantiate(UIForLoding).GetComponent<LodeUI>();
            StartCoroutine("LoadScene", "MenuScene");
        }
        public void NextGame()
        {
            Resources.UnloadUnusedAssets();
            Continue();
            LodeUI = Instantiate(UIForLoding).GetComponent<LodeUI>();
            StartCoroutine("LoadScene", NextStage);
        }

        IEnumerator LoadScene(string sceneName)
        {
            async = SceneManager.LoadSceneAsync(sceneName);
            while (!async.isDone)
            {
                // Unity reports progress only up to 0.9 before scene activation, so dividing by
                // 0.9 maps it onto 0 to 1; for example, 0.45 becomes 0.5.
                var progress = Mathf.Clamp01(async.progress / 0.9f);// 読み込み状況をスライダーに反映
                LodeUI.SetLodingTime(progress);
                yield return null;
            }
        }

        public void GameEnd()
        {
            Resources.UnloadUnusedAssets();
            Application.Quit();
        }
    }
}
