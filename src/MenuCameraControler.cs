/*
 * Runs a stage-select menu: arrow keys move a selection index across the unlocked stages, and the
 * selected stage is shown by giving its Cinemachine virtual camera the highest priority. Start
 * registers the keys with the ButtonControler, launches the endless ChangeCamera loop, restores
 * the last selection from GameDate and fills the stage time labels. Update handles confirm
 * (starting LoadScene once, guarded by AllowMove), a held R reset, and the window and fullscreen
 * switches. ChangeCamera polls input every frame; after each move it waits cameraChengeTime, and
 * State records whether that move came from a fresh press or a held key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Game.InputControl;
using Game.GameSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game
{
    public class MenuCameraControler : MonoBehaviour
    {
        #region 変数

        [SerializeField]
        private ButtonControler buttonControler;
        [SerializeField]
        private AxisControler axisControler;
        [SerializeField]
        private List<CinemachineVirtualCamera> cameraViews;
        [SerializeField]
        private List<string> stageName;
        [SerializeField]
        private List<Text> stageTime;
        [SerializeField]
        private GameObject uiForLoding; // スタートボタン押したときに出てくるやつ
        [SerializeField]
        private AudioSource clip;
        [SerializeField]
        private AudioClip moveSE;
        [SerializeField]
        private AudioClip disicionSE;

        // 読み込み用UI
        private LodeUI LodeUI;
        private int _index; // カメラの末端を指すやつ
        private int allowStage; // 解放ステージ
        [SerializeField]
        private float cameraChengeTime;
        private AsyncOperation async;

        /// <summary>
        /// 直接 <see cref="_index"/>を操作するより この処理内であれば使用すること
        /// </summary>
        private int Index
        {
            get { return _index; }
            // Clamps the value into 0..allowStage, so with allowStage 2 a value of 3 stores 2 and
            // -1 stores 0. stageName needs an entry at every index up to allowStage for LoadScene.
            set
            {
                if (0 <= value && value <= allowStage)
                {
                    _index = value;
                }

                else if ( value < 0)
                {
                    _index = 0;
                }

                else if (allowStage < value)
                {
                    _index = allowStage;
                }

                else if (cameraViews.Count <= value)
                {
                    _index = cameraViews.Count - 1;
                }
            }
        }
        #endregion

        /// <summary>
        /// メニューカメラがどのような状態か
        /// </summary>
        private MenuState State { get; set; }
        private bool AllowMove { get; set; } = true;
        private enum MenuState
        {
            Non,
            Right,
            Left,
        }

        // Use this for initialization
        void Start()
        {

            //ButtonControlerにAdd eytKeyCodeを直アクセスするとエラーになるから追加処理を行いました。
            buttonControler.AddCheckKey(KeyCode.RightArrow);
            buttonControler.AddCheckKey(KeyCode.LeftArrow);
            buttonControler.AddCheckKey("Submit", KeyCode.Mouse0);
            buttonControler.AddCheckKey(KeyCode.KeypadEnter); // 名前"Submit"はMouse0で使っているのでKeyCodeで見る
            buttonControler.AddCheckKey("ToFullscreen", KeyCode.F11);
            buttonControler.AddCheckKey("ToWindow", KeyCode.Escape);

            //保存データ初期化用
            buttonControler.AddCheckKey(KeyCode.R);

            // The loop runs for the life of this object and receives cameraChengeTime as its
            // repeat delay.
            StartCoroutine("ChangeCamera", cameraChengeTime);
            Time.timeScale = 1;


            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            // This must come before the Index assignment below, because the setter clamps against
            // allowStage; otherwise a saved course of 2 would clamp to 0.
            allowStage = GameDate.AllowStage;

            Index = GameDate.LastPlayCorse;
            ShiftCameraView();

            // GameDate.StageTime needs at least as many entries as there are labels.
            for(int i = 0; i < stageTime.Count; i++)
            {
                stageTime[i].text = GameDate.StageTime[i];
            }
        }

        void Update()
        {
            // Either the Submit mouse button or keypad Enter confirms, but only while AllowMove is
            // still true.
            if ((buttonControler["Submit"].KeyState == KeyState.pushed || buttonControler[KeyCode.KeypadEnter].KeyState == KeyState.pushed)&&(AllowMove == true))
            {
                AllowMove = false; // 読み込みは一度だけ
                StartCoroutine("LoadScene");
            }

            // リセットボタン
            if (buttonControler[KeyCode.R].KeyState == KeyState.pushing)
            {
                // The check repeats every frame while R is held, so once the hold time passes 5,
                // the saved data is cleared again on each frame until release.
                if (5 < buttonControler[KeyCode.R].Time)
                {
                    PlayerPrefs.DeleteAll();
                    GameDate.DateReset();
                }
            }

            if(buttonControler["ToWindow"].KeyState == KeyState.pushed)
            {
                // Escape gives a 1600x900 window at 60 Hz. Because of the else-if, it wins over
                // F11 if both are pressed in the same frame.
                Screen.SetResolution(1600, 900, false, 60);

            }
            else if (buttonControler["ToFullscreen"].KeyState == KeyState.pushed)
            {
                // F11 goes fullscreen at the display's current resolution.
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true,60);
            }
            
        }

        #region コルーチン

        /// <summary>
        /// シーン移動を行う
        /// </summary>
        private IEnumerator LoadScene()
        {
            clip.PlayOneShot(disicionSE);
            // The selection is saved before leaving, so the next Start restores it through the
            // Index setter.
            GameDate.LastPlayCorse = Index;
            // The delay lets the decision sound play before the loading UI appears.
            yield return new WaitForSeconds(0.7f);
            LodeUI = Instantiate(uiForLoding).GetComponent<LodeUI>();
            async = SceneManager.LoadSceneAsync(stageName[Index]);

            while (!async.isDone)
            {
                // Unity reports async progress only up to 0.9 while loading, so dividing by 0.9
                // maps it to 0..1; for example, 0.45 becomes 0.5.
                var progressVal = Mathf.Clamp01(async.progress / 0.9f);
                LodeUI.SetLodingTime(progressVal);

                yield return null;
            }
        }

        /// <summary>
        /// カメラを変更する
        /// </summary>
        /// <param name="time"></param>
        private IEnumerator ChangeCamera(float time)
        {
            while (true)
            {
                // Time.timeScale is reset to 1 each pass, since WaitForSeconds counts scaled time
                // and would not finish at a scale of 0.
                Time.timeScale = 1;
                var flag = false;

                switch (State)
                {

                    case MenuState.Non:
                        
                        flag = ShiftSelect();
                        break;

                    case MenuState.Right:
                        flag = ShiftSelectRight();
                        break;

                    case MenuState.Left:
                        flag = ShiftSelectLeft();
                        break;
                }

                // After a move, the loop waits the repeat delay before it reads input again.
                // Otherwise it checks again on the next frame.
                if (flag)
                {
                    Time.timeScale = 1;
                    yield return new WaitForSeconds(time);
                }

                else
                {
                    Time.timeScale = 1;
                    yield return null;
                }
            }
        }

        #endregion

        #region インプットでスイッチカメラ

        /// <summary>
        /// メニューカメラを移動させるかどうか
        /// </summary>
        private bool ShiftSelect()
        {
            // A fresh press plays moveSE and switches State, so the next passes use the hold
            // handlers.
            if (buttonControler[KeyCode.RightArrow].KeyState == KeyState.pushed)
            {
                clip.PlayOneShot(moveSE);
                State = MenuState.Right;
                // This still returns true at the last unlocked stage: the setter clamps Index, the
                // sound plays and the delay runs, but the view does not change.
                Index++;
                ShiftCameraView();
                return true;
            }

            else if (buttonControler[KeyCode.LeftArrow].KeyState == KeyState.pushed)
            {
                clip.PlayOneShot(moveSE);
                State = MenuState.Left;
                Index--;
                ShiftCameraView();
                return true;
            }

            return false;
        }

        private bool ShiftSelectRight()
        {
            // KeyState.pushing is the held state, unlike pushed. Repeats move without replaying
            // moveSE.
            if (buttonControler[KeyCode.RightArrow].KeyState == KeyState.pushing)
            {
                Index++;
                ShiftCameraView();
                return true;
            }

            // Releasing the key returns to Non, so the next frame looks for a fresh press again.
            State = MenuState.Non;
            return false;
        }

        private bool ShiftSelectLeft()
        {
            if (buttonControler[KeyCode.LeftArrow].KeyState == KeyState.pushing)
            {
                Index--;
                ShiftCameraView();
                return true;
            }
            State = MenuState.Non;
            return false;
        }

        private void ShiftCameraView()
        {
            // Each camera is paired with its list position. The selected one gets priority 20 and
            // all others get 10, so Cinemachine blends to the selected camera.
            foreach (var Data in cameraViews.Select((Value, Index) => new { Value, Index }))
            {
                if (Data.Index == Index)
                {
                    Data.Value.Priority = 20;
                }

                else
                {
                    Data.Value.Priority = 10;
                }
            }
        }

        #endregion

    }
}
