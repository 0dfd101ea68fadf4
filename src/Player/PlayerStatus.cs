/*
 * Holds a bundle of rolling parameters that cannot be changed after construction. It also provides
 * a display that keeps one child copy of _playerNum for each point of the player's DamagePoint.
 */
using UnityEngine;

namespace Game.Player
{
    [System.Serializable]
    public class RollInfo
    {
        public float Angle { get; private set; }
        public float MaxSpeed { get; private set; }
        public float Acceleration { get; private set; }
        public float Deceleration { get; private set; }

        public RollInfo(float angle, float maxSpeed, float acceleration, float deceleration)
        {
            this.Angle = angle;
            this.MaxSpeed = maxSpeed;
            this.Acceleration = acceleration;
            this.Deceleration = deceleration;
        }
    }

    /// <summary>
    /// プレイヤーの所持生命を表示する
    /// </summary>
    class PlayerDamagePointDisplayer : MonoBehaviour
    {
        [SerializeField] PlayerControler _player;
        [SerializeField] GameObject _playerNum;

        PlayerControler Player
        {
            get => _player;
            set => _player = value;
        }

        GameObject PlayerNum
        {
            get => _playerNum;
            set => _playerNum = value;
        }

        void Update()
        {
            // Rebuilds rather than adjusts. With 2 children and DamagePoint 3, both children are
            // destroyed and three new copies are made. Destroy takes effect at the end of the
            // frame, so childCount matches from the next frame on.
            if (this.transform.childCount != _player.DamagePoint)
            {
                foreach (Transform item in this.transform)
                {
                    Destroy(item.gameObject);
                }
                for (int i = 0; i < _player.DamagePoint; i++)
                {
                    Instantiate(_playerNum, this.transform);
                }
            }
        }
    }
}
