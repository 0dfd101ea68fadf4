/*
 * A static store of game-wide state: controller and game-master references that other code
 * assigns, plus stage progress kept in PlayerPrefs. The static constructor loads the saved values
 * before any member is first used, and the AllowStage and StageTime setters write back on every
 * assignment.
 */
using System.Collections.Generic;
using Game.Player;
using Game.InputControl;

using UnityEngine;

namespace Game.GameSystem
{
    /// <summary> ゲームのデータをどこでも使えるようにする時のクラス </summary>
    internal static class GameDate
    {
        /// <value> ボタン関係のスクリプトリファレンス </value>
        public static ButtonControler ButtonControler { get; set; }

        /// <value> 軸情報 </value>
        public static AxisControler AxisControler { get; set; }

        /// <value> プレイヤーのスクリプトリファレンス </value>
        public static PlayerControler PlayerControler { get; set; }

        /// <value> ゲームのマスターのリファレンス </value>
        public static GameMaster GameMaster { get; set; }

        /// <value> 最後に遊んだコース情報 </value>
        /// <remarks>StageLoadManagerから参照</remarks>
        public static int LastPlayCorse { get; set; }

        /// <value> 遊べるステージの情報 </value>
        public static int AllowStage {
            get => s_allowStage;
            set 
            {
                s_allowStage = value;
                // Saved to PlayerPrefs on every assignment, including the load done in DateReset.
                PlayerPrefs.SetInt("AllowStage", value);
            }
        }

        /// <value> ステージごとの記録時間 </value>
        public static List<string> StageTime
        {
            get => s_stageTime;
            set 
            {
                s_stageTime = value;
                // Joined with a trailing comma, so {"01:02:003", "--:--:---"} becomes
                // "01:02:003,--:--:---,". DateReset's RemoveEmptyEntries drops the empty last
                // piece. The list is kept by reference, so editing it in place is not saved until
                // the property is assigned again.
                string tmp = "";
                foreach (var iter in value)
                {
                    tmp += iter + ",";
                }
                PlayerPrefs.SetString("StageTime", tmp);
            }
        }


        static int s_allowStage;
        static List<string> s_stageTime;

        /// <summary> プレイヤープリファレンスから値を取得する </summary>
        public static void DateReset()
        {
            if (PlayerPrefs.HasKey("AllowStage"))
            {
                AllowStage = PlayerPrefs.GetInt("AllowStage");
            }
            else
            {
                PlayerPrefs.SetInt("AllowStage", 0);
                AllowStage = 0;
            }

            if (PlayerPrefs.HasKey("StageTime"))
            {
                StageTime = new List<string>(PlayerPrefs.GetString("StageTime").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                // Defaults to five entries of the text ElapsedTime uses for an overflowed time, so
                // a stage with no record reads back as overflowed.
                PlayerPrefs.SetString("StageTime", "--:--:---,--:--:---,--:--:---,--:--:---,--:--:---");
                StageTime = new List<string>() { "--:--:---", "--:--:---", "--:--:---", "--:--:---", "--:--:---" };
            }
        }


        static GameDate()
        {
            DateReset();
            LastPlayCorse = 0;
        }
    }
}
