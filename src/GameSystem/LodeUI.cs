using UnityEngine;
using UnityEngine.UI;

namespace Game.GameSystem
{
    /// <summary>
    /// 読み込み中に出すUI
    /// </summary>
    public class LodeUI : MonoBehaviour
    {
        [SerializeField]
        Slider slider;

        /// <summary>
        /// 読み込み状況(0..1)をスライダーに反映
        /// </summary>
        public void SetLodingTime(float progress)
        {
            slider.value = progress;
        }
    }
}
