/*
 * Drives a rolling player body. While the game is running and not at the goal, mouse movement
 * turns an aim angle each frame. The aim turn and the body's own rotation build up a clamped roll
 * amount, which picks a speed tier, and FixedUpdate applies torque from that tier. Holding the
 * jump button on the ground freezes rotation, slows time and shows a predicted arc of markers;
 * release adds an aimed velocity change. Holding the throw button sweeps sphere casts around the
 * aim to lock a target and spawns a stone at it on release, and the two aim modes exclude each
 * other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.GameSystem;
using Game.MeshMaker;
using System.Linq;
using Game.InputControl;
using Game.Stone;
using Cinemachine;

namespace Game.Player
{
    internal class PlayerControler : MonoBehaviour, IDamage
    {
        /// <summary>
        /// Besides capping RollAngle, this bounds which roll tiers ShiftRollInfo can reach, since
        /// tiers are chosen by comparing the size of RollAngle with each tier's Angle.
        /// </summary>
        [SerializeField] private float MAX_ROLL_ANGLE;

        /// <summary>
        /// Multiplies AimingVector to give both the velocity change applied on jump and the
        /// velocity the marker arc previews.
        /// </summary>
        [SerializeField] private float JUMP_SPEED;

        /// <summary>
        /// Degrees the aim turns per frame for a mouse movement of length 1; AimDelta scales it by
        /// the square root of the movement length.
        /// </summary>
        [SerializeField] private float ANGLE_RATE;

        /// <summary>
        /// Scales how much of the body's own turn since the last roll update is taken off RollAngle
        /// in RollMain.
        /// </summary>
        [SerializeField] private float DISPLAY_RATE;

        /// <summary>
        /// Time.timeScale while either aim mode is active; FinishAim puts it back to 1.
        /// </summary>
        [SerializeField] private float AIMING_TIME_SCALE;

        /// <summary>
        /// Cap on the absolute x part of AimingVector and AimVector, so with a value below 1 flat
        /// aims lose horizontal reach while the vertical part is untouched.
        /// </summary>
        [SerializeField] private float SIDE_JUMP_WHIDE_MAX;

        /// <summary>
        /// Rotated each running frame to AimAngle about z.
        /// </summary>
        [SerializeField] private GameObject MOUSE_SUPORT;

        [SerializeField] private GameObject SIGHT_POINTER;

        /// <summary>
        /// Must carry a DeltaDisplay component; Start reads it and RollMain feeds it RollAngle
        /// every roll update.
        /// </summary>
        [SerializeField] private GameObject DELTA_ANGLE_DISPLAY;

        /// <summary>
        /// Built in Awake and copied into RollInfos in Start, so Start relies on Awake having run
        /// first.
        /// </summary>
        private List<RollInfo> ROLL_INFOMATION;
        #region 順番入れ替え用かもしれない
        /// <summary>
        /// Length of each stone-target sphere cast.
        /// </summary>
        [SerializeField] private float RANGE;

        /// <summary>
        /// Sphere radius of each stone-target cast.
        /// </summary>
        [SerializeField] private float RADIUS;

        /// <summary>
        /// Angular step between target casts; casts alternate sides at growing multiples of it.
        /// </summary>
        [SerializeField] private float RAYDIGREE;

        /// <summary>
        /// Number of target casts tried per aiming frame; with 0 no target is ever found.
        /// </summary>
        [SerializeField] private int RAYCYCLE;

        /// <summary>
        /// ジャンプの補正用に使う、回転を戻す量
        /// </summary>
        [SerializeField] private float USE_ROTATE_FOR_JUMP;

        /// <summary>
        /// Prefab spawned on a throw; it needs a StoneBehaviour component.
        /// </summary>
        [SerializeField] private GameObject STONE;

        /// <summary>
        /// Number of arc markers placed while aiming a jump, at times 1/6, 2/6 and so on seconds
        /// ahead.
        /// </summary>
        [SerializeField] private int MAX_SIGHT_PINTER_NUM;

        /// <summary>
        /// Kept in -180..180 by the AimAngle setter.
        /// </summary>
        private float _aimAngle;

        private float _aimToAngle;

        private float _aimDelta;

        /// <summary>
        /// Only written through RollAngle, so it stays within plus or minus MAX_ROLL_ANGLE.
        /// </summary>
        private float _rollAngle;
        #endregion

        /// <summary>
        /// Ordered by tier Angle; ShiftRollInfo moves through it with Next and Previous.
        /// </summary>
        [SerializeField]
        private LinkedList<RollInfo> RollInfos;
        /// <summary>
        /// Current tier; its MaxSpeed limits the rigidbody's angular velocity and its acceleration
        /// and deceleration feed the torque methods.
        /// </summary>
        [SerializeField]
        private LinkedListNode<RollInfo> NowRollInfo;

        /// <summary>
        /// Supplies the grounded flag behind CanJump and the surface normal direction used by
        /// AimingAngle.
        /// </summary>
        [SerializeField]
        private PlayerTriggerControler playerTrigger;

        /// <summary>
        /// Its child count is the upper bound for StoneSelect.
        /// </summary>
        [SerializeField]
        private GameObject StoneStackDisplayPearent;

        [SerializeField]
        private GameObject StoneDisplay;

        [SerializeField]
        private GameObject TargetDisplayer;

        [SerializeField]
        private GameObject SelectObject;

        [SerializeField]
        private float selectRate;

        private int _stoneSlect;

        /// <summary>
        /// Lowered by AddDamage with no lower bound.
        /// </summary>
        [SerializeField]
        private int _damagePoint;

        /// <summary>
        /// Needs at least four entries, since the camera switch methods index 0 to 3; Respawn
        /// toggles all of them.
        /// </summary>
        [SerializeField]
        private List<CinemachineVirtualCamera> VirtualCameras;
        /// <summary>
        /// Kept so a new jump can stop the squash animation still running before starting a fresh
        /// one.
        /// </summary>
        private IEnumerator jumpedBlendShape;

        /// <summary>
        /// Replaced by any trigger tagged Respawn the body enters, so respawning goes to the last
        /// one touched.
        /// </summary>
        [SerializeField]
        private GameObject RespawnObj;

        /// <summary>
        /// Enabled only while an aim mode is active.
        /// </summary>
        [SerializeField]
        private AudioLowPassFilter lowPass;

        /// <summary>
        /// Pool of arc markers; RearrangeSights activates the ones it uses and can grow the pool.
        /// </summary>
        private List<GameObject> SightPointers { get; set; }

        private ButtonControler ButtonControler { get => GameDate.ButtonControler; }

        private AxisControler AxisControler { get => GameDate.AxisControler; }

        private SkinnedMeshRenderer MeshRenderer { get; set; }

        /// <summary>
        /// クォータニオンでは角度が敵切ではないので、こちらを使う
        /// </summary>
        public float MouseMoveAngle { get => Vector2.Angle(Vector2.right, AxisControler.MouseMoveVectory) * Mathf.Sign(AxisControler.MouseMoveVectory.y); }

        /// <summary>
        /// onGround, preparingJump or jump; the ground collision sets onGround unless a jump is
        /// being prepared.
        /// </summary>
        public JumpState JumpState { get; private set; }

        /// <summary>
        /// 現在の回転角度
        /// </summary>
        public float Angle { get => transform.localEulerAngles.z; }

        /// <summary>
        /// 向いている方向
        /// </summary>
        public float AimAngle
        {
            get => _aimAngle;
            private set
            {
                // DeltaAngle(0, value) wraps any angle into -180..180, so 190 becomes -170 and
                // repeated += AimDelta never grows without bound.
                _aimAngle = Mathf.DeltaAngle(0, value);
            }
        }

        public float RollAngle
        {
            get => _rollAngle;
            private set
            {
                // Clamped to -MAX_ROLL_ANGLE..MAX_ROLL_ANGLE, so both directions share the cap.
                if (value > MAX_ROLL_ANGLE)
                {
                    _rollAngle = MAX_ROLL_ANGLE;
                }
                else if (value < -MAX_ROLL_ANGLE)
                {
                    _rollAngle = -MAX_ROLL_ANGLE;
                }
                else _rollAngle = value;
            }
        }

        /// <summary>
        /// Body z rotation recorded at the end of each RollMain, so AngleDelta measures the turn
        /// since the last roll update.
        /// </summary>
        public float BeforAngle { get; private set; }

        /// <summary>
        /// 角度の動いた向き
        /// </summary>
        public float AngleDelta
        {
            // DeltaAngle(Angle, BeforAngle) is BeforAngle minus Angle, wrapped, so it is positive
            // when z rotation decreased: going from 10 to 350 gives +20.
            get => Mathf.DeltaAngle(Angle, BeforAngle);
        }

        /// <summary>
        /// 向いている方向と進みたい方向の角度
        /// </summary>
        public float AimDelta
        {
            get
            {
                // Only the sign of this gap is used, so the aim steps toward the mouse direction
                // by a rate-based amount rather than by the gap itself.
                var sign = Mathf.DeltaAngle(AimAngle, this.MouseMoveAngle);
                // The square root softens large moves: a movement of length 4 turns twice as fast
                // as length 1, and no movement gives no turn.
                var rate = Mathf.Sqrt(AxisControler.MouseMoveVectory.magnitude);
                return Mathf.Sign(sign) * rate * ANGLE_RATE;
            }
        }

        public Rigidbody Rb { get; private set; }

        public float AimingAngle
        {
            get
            {
                // With normal N and aim A, the result is A when A lies 0 to 180 degrees
                // counterclockwise of N, otherwise A plus 180: with N = 90, A = 120 stays 120,
                // while A = 45 gives -45 + 180 + 90 = 225.
                var angle = Mathf.DeltaAngle(TouchNormalDirection, AimAngle);
                if (angle < 0)
                {
                    return angle + 180 + TouchNormalDirection;
                }
                else
                {
                    return angle + TouchNormalDirection;
                }
            }
        }

        public Vector3 AimingVector
        {
            get
            {
                var cos = Mathf.Cos(AimingAngle * Mathf.Deg2Rad);
                // The sideways part is clamped to SIDE_JUMP_WHIDE_MAX on either side, keeping its
                // sign.
                if (Mathf.Abs(cos) > SIDE_JUMP_WHIDE_MAX)
                {
                    cos = SIDE_JUMP_WHIDE_MAX * Mathf.Sign(cos);
                }
                // The vector is not rescaled after the clamp, so with a cap of 0.5 an aim of 0
                // degrees gives (0.5, 0).
                return new Vector3(cos, Mathf.Sin(AimingAngle * Mathf.Deg2Rad));
            }
        }

        /// <summary>
        /// Same shape as AimingVector but built from the raw AimAngle, without the normal-side
        /// reversal; it directs the stone-target casts.
        /// </summary>
        public Vector3 AimVector
        {
            get
            {
                var cos = Mathf.Cos(AimAngle * Mathf.Deg2Rad);
                if (Mathf.Abs(cos) > SIDE_JUMP_WHIDE_MAX)
                {
                    cos = SIDE_JUMP_WHIDE_MAX * Mathf.Sign(cos);
                }
                return new Vector3(cos, Mathf.Sin(AimAngle * Mathf.Deg2Rad));
            }
        }

        private bool CanJump { get => playerTrigger.OnGround; }

        private float JumpRate { get => 1; }

        #region MovingVector
        /// <summary>
        /// Shared by Jump and the marker arc, so the markers preview the same velocity change that
        /// release applies.
        /// </summary>
        private Vector3 FinalJumpSpeed { get => AimingVector * JUMP_SPEED * JumpRate; }
        #endregion

        public DeltaDisplay DeltaDisplay { get; private set; }

        public RollState RollState { get; private set; }

        #region Stone
        /// <summary>
        /// Keyed by stone name; created in Awake and seeded in Start.
        /// </summary>
        private Dictionary<string, int> StoneStore { get; set; }

        private Dictionary<string, object> StoneSet { get; set; }
        #endregion

        private PlayerState PlayerState { get; set; }

        private ThrowStoneState ThrowStoneState { get; set; }

        /// <summary>
        /// 現在の回した量
        /// </summary>
        public float RollSum { get; private set; }

        /// <summary>
        /// 現在の合計回転数
        /// </summary>
        public float AbsRollSum { get; private set; }

        /// <summary>
        /// Set by SetTargetObject on each aiming frame and cleared after a throw; ThrowStone does
        /// nothing while it is null.
        /// </summary>
        private GameObject TargetObject { get; set; }

        float TouchNormalDirection { get => playerTrigger.NormalDirection; }

        private float WheelCount { get; set; }

        private int StoneSelect
        {
            get => _stoneSlect;
            set
            {
                // Clamps into 0..childCount-1; with no children, a value of 0 or more falls to the
                // last branch and becomes -1.
                var stoneNum = StoneStackDisplayPearent.transform.childCount;
                if (value < 0)
                {
                    _stoneSlect = 0;
                }
                else if (value < stoneNum)
                {
                    _stoneSlect = value;
                }
                else
                {
                    _stoneSlect = stoneNum - 1;
                }
            }
        }

        private List<int> SelectPotion { get; set; }

        private bool BrakeSelectCoroutine { get; set; }

        public int DamagePoint { get => _damagePoint; set => _damagePoint = value; }

        /// <summary>
        /// ギミックフィールドに入っているか
        /// </summary>
        public bool IsInTheGimmick { get; set; }

        #region util

        /// <summary>
        /// Runs before Start, so ROLL_INFOMATION and StoneStore exist by the time Start uses them.
        /// </summary>
        private void Awake()
        {
            // DeltaDisplayの輪ひとつにつき一段 (角度, 最高速度[度/秒], 加速, 減速)
            ROLL_INFOMATION = new List<RollInfo>()
            {
                new RollInfo(0, 360, 10, 20),
                new RollInfo(360, 720, 20, 20),
                new RollInfo(720, 1080, 30, 20),
            };

            StoneStore = new Dictionary<string, int>();
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        void Start()
        {
            // Registers the names that JumpMain and ThrowStoneMain look up every frame.
            ButtonControler.AddCheckKey("Jump", KeyCode.Mouse0);
            ButtonControler.AddCheckKey("ThrowStone", KeyCode.Mouse1);

            //転がしのパターンを渡す
            RollInfos = new LinkedList<RollInfo>(ROLL_INFOMATION.ToArray());
            // Play starts in the slowest tier; ShiftRollInfo moves on from here.
            NowRollInfo = RollInfos.First;

            //rigidを取る
            Rb = GetComponent<Rigidbody>();

            //一番速い速度を取る
            Rb.maxAngularVelocity = RollInfos.First.Value.MaxSpeed * Mathf.Deg2Rad;

            //メッシュを取る
            MeshRenderer = GetComponent<SkinnedMeshRenderer>();
            // Made only so the first Jump has something to pass to StopCoroutine; Jump replaces it
            // before starting one.
            this.jumpedBlendShape = this.JumpedBlendShape();

            DeltaDisplay = DELTA_ANGLE_DISPLAY.GetComponent<DeltaDisplay>();

            SightPointers = new List<GameObject>();
            // Pre-builds ten inactive markers.
            for (int i = 0; i < 10; i++)
            {
                var newSight = Instantiate(SIGHT_POINTER, Vector3.zero, Quaternion.identity);
                SightPointers.Add(newSight);
                newSight.SetActive(false);
            }

            // The straight stone is stocked with the largest int count.
            StoneStore.Add("StraightStone", int.MaxValue);

            TargetDisplayer.SetActive(false);
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        void Update()
        {
            // All per-frame control, including the respawn check, stops once the game is not
            // running or the goal is reached.
            if (GameDate.GameMaster.IsGameing && !GameDate.GameMaster.DidGoal)
            {
                // The aim turns before the jump and stone logic, so both use this frame's aim.
                AimAngle += AimDelta;

                JumpMain();

                StoneMain();

                // Roll input is skipped while either aim mode holds the body's rotation fixed.
                if (JumpState != JumpState.preparingJump &&
                    ThrowStoneState != ThrowStoneState.preparingThrowStone)
                {
                    RollMain();
                }

                // Multiplying by identity leaves just the z rotation by AimAngle.
                MOUSE_SUPORT.transform.rotation = Quaternion.identity * Quaternion.AngleAxis(AimAngle, Vector3.forward);

                RollChecker();

                this.CheckRespawn();
            }
        }

        private void CheckRespawn()
        {
            // Starts Respawn by name; the teleport runs before the coroutine's first yield.
            if (this.transform.position.y < 0) StartCoroutine("Respawn");
        }

        private IEnumerator Respawn()
        {
            this.gameObject.transform.position = RespawnObj.transform.position;
            this.Rb.transform.position = RespawnObj.transform.position;
            // Zeroing both velocities stops the body carrying momentum through the teleport.
            this.Rb.velocity = Vector3.zero;
            this.Rb.angularVelocity = Vector3.zero;
            // Clearing stored roll means ChangRollState reports Non at the next roll update, so no
            // torque resumes.
            RollAngle = 0;
            // The cameras are off for one frame and then back on, so they restart at the new
            // position instead of following the teleport.
            foreach (var camera in VirtualCameras)
            {
                camera.enabled = false;
            }

            yield return null;

            foreach (var camera in VirtualCameras)
            {
                camera.enabled = true;
            }
        }

        private void RollChecker()
        {
            // angularVelocity is in radians per second, so this adds radians, positive for
            // negative-z spin: a z rate of -6.28 over 0.016 s adds about 0.1.
            var a = -Rb.angularVelocity.z * Time.deltaTime;
            RollSum += a;
            AbsRollSum += Mathf.Abs(a);
        }

        private void FixedUpdate()
        {
            // Any other state, such as Non, adds no torque this step.
            switch (RollState)
            {
                case RollState.Acceleration__Forward:
                    AccelerationTorque__Forward();
                    break;

                case RollState.Acceleration__Back:
                    AccelerationTorque__Back();
                    break;

                case RollState.Deceleration__Forward:
                    DecelerationTorque__Forward();
                    break;

                case RollState.Deceleration__Back:
                    DecelerationTorque__Back();
                    break;
            }

            //今回はｚを動かさないのでｚ方向には、勢いを与えない
            //ただし飛翔を覚えたらまた必要
            if (Rb.velocity.z != 0)
            {
                var vec = Rb.velocity;

                vec.z = 0;

                // Only z is zeroed; x and y motion is kept.
                Rb.velocity = vec;
            }
        }

        #region TriggerMethods

        void OnCollisionEnter(Collision collision)
        {
            //使われてない
        }

        void OnCollisionStay(Collision collision)
        {
            if (collision.gameObject.tag == "Ground")
            {
                // Ground contact ends a jump in progress but leaves a jump being prepared for
                // PreparingJump to resolve.
                if (JumpState != JumpState.preparingJump) JumpState = JumpState.onGround;

                var inVec = Vector2.zero;
                var outVec = Vector2.zero;

                foreach (ContactPoint contact in collision.contacts)
                {
                    if (contact.thisCollider.name == this.name)
                    {
                        inVec = contact.normal;
                    }
                    else
                    {
                        outVec = contact.normal;
                    }
                }
            }
        }

        void OnCollisionExit(Collision collision)
        {
            //使われてない
        }

        void OnTriggerEnter(Collider other)
        {
            if(other.gameObject.tag == "Respawn")
            {
                // The most recent Respawn trigger becomes the respawn point.
                RespawnObj = other.gameObject;
            }
        }

        void OnTriggerExit(Collider other)
        {
            //使われてない
        }

        #endregion

        #region RollMethod

        private void RollMain()
        {
            // A mouse turn moves stored roll the opposite way: turning the aim by +3 takes 3 off
            // RollAngle.
            RollAngle -= AimDelta;

            // Actual rolling uses up the stored amount; forward torque lowers z, which makes
            // AngleDelta positive and shrinks a positive RollAngle.
            RollAngle -= AngleDelta * DISPLAY_RATE;

            ShiftRollInfo();

            ChangRollState();

            // Must come after ChangRollState, which still needs AngleDelta measured against the
            // previous BeforAngle.
            BeforAngle = Angle;

            DeltaDisplay.ChangeDispAngle(RollAngle);
        }

        /// <summary>
        /// With tiers at 0, 360 and 720, a RollAngle of 800 moves up only one tier per call, while
        /// a drop to 100 from the top tier walks down to the first tier in one call because the
        /// downward branch loops.
        /// </summary>
        private void ShiftRollInfo()
        {
            var loop = true;

            while (loop)
            {
                loop = false;
                if (!(NowRollInfo.Next == null) &&
                    Mathf.Abs(RollAngle) > NowRollInfo.Next.Value.Angle)
                {
                    NowRollInfo = NowRollInfo.Next;
                    Rb.maxAngularVelocity = NowRollInfo.Value.MaxSpeed * Mathf.Deg2Rad;
                }
                else if (!(NowRollInfo.Previous == null) &&
                    Mathf.Abs(RollAngle) < NowRollInfo.Value.Angle)
                {
                    NowRollInfo = NowRollInfo.Previous;
                    Rb.maxAngularVelocity = NowRollInfo.Value.MaxSpeed * Mathf.Deg2Rad;
                    loop = true;
                }
            }
        }

        private void ChangRollState()
        {
            var rollSign = Mathf.Sign(RollAngle);
            var angleSign = Mathf.Sign(AngleDelta);
            // Zero stored roll means nothing to drive, so no torque.
            if (RollAngle == 0)
            {
                RollState = RollState.Non;
                return;
            }

            // Mathf.Sign returns 1 for 0, so a body that has not turned is forced to 0 here and
            // counted as accelerating.
            if (AngleDelta == 0)
            {
                angleSign = 0;
            }

            // RollAngle +50 with AngleDelta +3 gives Acceleration__Forward; RollAngle +50 with
            // AngleDelta -3 gives Deceleration__Back, whose negative-z torque opposes the
            // counterclockwise turn.
            if (rollSign == angleSign || angleSign == 0)
            {
                if (rollSign > 0)
                {
                    RollState = RollState.Acceleration__Forward;
                }
                else
                {
                    RollState = RollState.Acceleration__Back;
                }
            }
            else
            {
                if (rollSign > 0)
                {
                    RollState = RollState.Deceleration__Back;
                }
                else
                {
                    RollState = RollState.Deceleration__Forward;
                }
            }
        }

        #endregion

        #region Roll Torque

        private void AccelerationTorque__Forward()
        {
            // ForceMode.Acceleration ignores mass; negative-z torque is the turn that makes
            // AngleDelta positive.
            Rb.AddTorque(Vector3.back * NowRollInfo.Value.Acceleration, ForceMode.Acceleration);
        }

        private void AccelerationTorque__Back()
        {
            Rb.AddTorque(Vector3.forward * NowRollInfo.Value.Acceleration, ForceMode.Acceleration);
        }

        private void DecelerationTorque__Forward()
        {
            Rb.AddTorque(Vector3.forward * NowRollInfo.Value.Deceleration, ForceMode.Acceleration);
        }

        private void DecelerationTorque__Back()
        {
            Rb.AddTorque(Vector3.back * NowRollInfo.Value.Deceleration, ForceMode.Acceleration);
        }

        #endregion

        #endregion

        #region Jump

        private void JumpMain()
        {
            // Jump handling is paused while a stone throw is being aimed.
            if (this.ThrowStoneState == ThrowStoneState.preparingThrowStone) return;

            switch (JumpState)
            {
                case JumpState.onGround:
                    OnGround();
                    break;

                case JumpState.jump:
                    this.Jumping();
                    break;

                case JumpState.preparingJump:
                    PreparingJump();
                    break;
            }
        }

        /// <summary>
        /// Runs every airborne frame; it keeps the state and hides the markers, and the ground
        /// collision moves it back to onGround.
        /// </summary>
        private void Jumping()
        {
            this.JumpState = JumpState.jump;

            this.HideJumpSights();
        }

        private void OnGround()
        {
            var keystate = ButtonControler["Jump"].KeyState;
            if (keystate == KeyState.pushed || keystate == KeyState.pushing)
            {
                // Pressing without ground contact does nothing, so the press must still be held
                // when ground is touched.
                if (CanJump)
                {
                    JumpState = JumpState.preparingJump;
                    BeginAim();
                    ShowJumpSights();
                }
            }
        }

        private void PreparingJump()
        {
            //リリースしたらジャンプする
            var keystate = ButtonControler["Jump"].KeyState;
            // Release fires the jump; the body must still be grounded at this point, or the last
            // branch would have cancelled earlier.
            if (keystate == KeyState.released || keystate == KeyState.releasing)
            {
                FinishAim();
                Jump();
                JumpState = JumpState.jump;
                HideJumpSights();
            }
            else if (CanJump)
            {
                // Each held frame re-locks rotation to AimAngle and redraws the arc from the
                // current position and velocity.
                Aiming(0f);
                RearrangeSights();
            }
            //ジャンプ中ならジャンプはしない
            else
            {
                // Leaving the ground while holding cancels the jump with no force applied.
                FinishAim();
                JumpState = JumpState.jump;
                this.HideJumpSights();
            }
        }

        private void Jump()
        {
            // VelocityChange ignores mass and adds FinalJumpSpeed straight to the velocity.
            Rb.AddForce(FinalJumpSpeed, ForceMode.VelocityChange);

            JumpUseDir();

            this.StopCoroutine(jumpedBlendShape);
            this.jumpedBlendShape = this.JumpedBlendShape();
            this.StartCoroutine(this.jumpedBlendShape);
        }

        private void JumpUseDir()
        {
            // With USE_ROTATE_FOR_JUMP 90, a RollAngle of 50 becomes 0, 200 becomes 110 and -200
            // becomes -110.
            if (Mathf.Abs(RollAngle) < USE_ROTATE_FOR_JUMP)
            {
                RollAngle = 0;
            }
            else if (Mathf.Sign(RollAngle) > 0)
            {
                RollAngle -= USE_ROTATE_FOR_JUMP;
            }
            else
            {
                RollAngle += USE_ROTATE_FOR_JUMP;
            }
        }

        private IEnumerator JumpedBlendShape()
        {
            // yield return null steps once per rendered frame, so the weight rises 25, 50, 75,
            // then falls 100 to 10, whatever Time.timeScale is.
            for (var frame = 0; frame < 3; frame++)
            {
                this.MeshRenderer.SetBlendShapeWeight(0, 25 * (frame + 1));

                yield return null;
            }

            for (var frame = 0; frame < 10; frame++)
            {
                this.MeshRenderer.SetBlendShapeWeight(0, 100 - 10 * frame);

                yield return null;
            }

            // Leaves the shape fully relaxed at the end.
            this.MeshRenderer.SetBlendShapeWeight(0, 0);
        }

        private void ShowJumpSights()
        {
            RearrangeSights();
        }

        private void RearrangeSights()
        {
            HideJumpSights();

            for (int i = 1; i <= MAX_SIGHT_PINTER_NUM; i++)
            {
                // Marker i sits i/6 seconds ahead on the predicted path.
                var vec = CalcPositionFromForce(i / 6f, transform.position, FinalJumpSpeed);

                SightPointers[i - 1].transform.position = vec;

                SightPointers[i - 1].SetActive(true);

                // Segment toward the next marker; a radius-1 sphere cast along it stops the arc
                // once it would pass into an obstacle, keeping the marker just placed.
                var dirVector = CalcPositionFromForce((i + 1) / 6f, transform.position, FinalJumpSpeed) - vec;
                if (Physics.SphereCast(vec, 1, dirVector, out RaycastHit hit, dirVector.magnitude))
                {
                    break;
                }

                // When the last pooled marker is used, one more is added so index i is valid on
                // the next pass.
                if (i == SightPointers.Count)
                {
                    var newSight = Instantiate(SIGHT_POINTER, Vector3.zero, Quaternion.identity);
                    SightPointers.Add(newSight);
                }
            }
        }

        private void HideJumpSights()
        {
            foreach (var item in SightPointers)
            {
                item.SetActive(false);
            }
        }

        private Vector3 CalcPositionFromForce(float time, Vector3 startPosition, Vector3 speed)
        {
            // Constant-gravity motion, p0 + (v + Rb.velocity)t + g t²/2: launch (0, 10, 0) from
            // rest with g = -9.81 at t = 0.5 gives an offset of (0, 3.77, 0).
            var way = (speed + Rb.velocity) * time + Physics.gravity * 0.5f * Mathf.Pow(time, 2);

            return startPosition + way;
        }

        #endregion



        #region ThroeStone

        private void StoneMain()
        {
            // Stone handling is paused while a jump is being prepared.
            if (this.JumpState == JumpState.preparingJump) return;

            this.ThrowStoneMain();
        }

        /// <summary>
        /// ストーンを投げる
        /// </summary>
        private void ThrowStoneMain()
        {
            // The key state is read once and passed to whichever step handles the current state.
            var keystate = ButtonControler["ThrowStone"].KeyState;
            switch (ThrowStoneState)
            {
                case ThrowStoneState.non:
                    CheckStoneKey(keystate);
                    break;

                case ThrowStoneState.preparingThrowStone:
                    PreparingThrowStone(keystate);
                    break;
            }
        }

        private void CheckStoneKey(KeyState keyState)
        {
            if (keyState == KeyState.pushed || keyState == KeyState.pushing)
            {
                ThrowStoneState = ThrowStoneState.preparingThrowStone;

                Time.timeScale = AIMING_TIME_SCALE;

                BeginAim();

                // With no target found, ShowStoneSight(null) cancels the aim at once, so a held
                // button re-enters this branch every frame until a target appears.
                ShowStoneSight(SetTargetObject());
            }
        }

        /// <summary>
        /// 石を投げる対象を決めて、それを返す
        /// </summary>
        private GameObject SetTargetObject()
        {
            for (int c = 0; c < RAYCYCLE; c++)
            {
                // With RAYDIGREE 5 the offsets run 0, 0, 5, -5, 10, -10, so casts nearer the aim
                // direction are tried first.
                var degree = (c / 2) * RAYDIGREE * (c % 2 == 0 ? 1 : -1);

                // The mask limits hits to layers 15 and 16; the first cast that hits picks the
                // target.
                if (Physics.SphereCast(new Ray(transform.position, Quaternion.Euler(0, 0, degree) * AimVector), RADIUS, out RaycastHit hit, RANGE,
                    (1 << 15) | (1 << 16)))
                {
                    ToAimCamera();
                    // Stored for ThrowStone, which aims at this object on release.
                    TargetObject = hit.collider.gameObject;
                    return TargetObject;
                }
            }

            ToPlayCamera();

            TargetObject = null;

            return null;
        }

        private void PreparingThrowStone(KeyState keyState)
        {
            // The target is re-picked every held frame, so it follows the aim, and losing it
            // cancels the aim.
            ShowStoneSight(SetTargetObject());

            if (keyState == KeyState.released || keyState == KeyState.releasing)
            {
                ThrowStoneState = ThrowStoneState.non;

                ThrowStone(this.STONE);

                ShowStoneSight(null);

                FinishAim();
            }
            else
            {
                //狙って回転を止める
                Aiming(0f);
            }
        }

        private void ThrowStone(GameObject stone)
        {
            // Nothing is spawned without a target.
            if (TargetObject == null) return;

            // Spawns 1.5 units along the body's local right.
            var pos = transform.position + gameObject.transform.right.normalized * 1.5f;
            //投げた石を生成し処理をする
            var newStone = Instantiate(stone, pos, transform.rotation).GetComponent<StoneBehaviour>().PreparThrowStone();

            //方向ベクトルを求める
            Vector3 dirVector = TargetObject.transform.position - transform.position;
            //外積を求める
            var crossVec = Vector3.Cross(Vector3.right, dirVector);

            //Xとの角度 かつ ベクトルがマイナスならマイナスを掛ける
            var angle = Vector3.Angle(Vector3.right, dirVector) * (crossVec.z < 0 ? -1 : 1);

            // The sign comes from the cross product's z, which equals the direction's y, so a
            // target down-left at (-1, -1) gives -135.
            newStone.Shot(angle, 30, TargetObject);

            TargetObject = null;
        }

        private void ShowStoneSight(GameObject gameObject)
        {
            // A null target hides the marker and ends stone aiming entirely.
            if (gameObject == null)
            {
                TargetDisplayer.SetActive(false);
                ThrowStoneState = ThrowStoneState.non;
                FinishAim();
                return;
            }

            TargetDisplayer.SetActive(true);
            TargetDisplayer.transform.position = gameObject.transform.position;
        }

        #endregion

        #region RollAim

        /// <summary>
        /// 向きを固定して、回転方向の力を効かなくする
        /// この中でのZの回転は厳禁
        /// </summary>
        private void BeginAim()
        {
            // Rotation is frozen against physics here while Aiming sets it directly with
            // MoveRotation each frame.
            lowPass.enabled = true;

            //タイムスケールとか変える
            this.Rb.constraints = RigidbodyConstraints.FreezeRotation;
            Time.timeScale = AIMING_TIME_SCALE;
        }

        private void Aiming(float time)
        {
            // Sets rotation about z to AimAngle through the rigidbody.
            Rb.MoveRotation(Quaternion.AngleAxis(AimAngle, Vector3.forward));
        }

        private void FinishAim()
        {
            // Frees z rotation again while x and y stay frozen.
            this.Rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;

            //スケールを元に戻して、向きを固定させるのを終わる
            ToPlayCamera();

            // Time returns to normal speed whatever it was before.
            Time.timeScale = 1f;

            lowPass.enabled = false;
        }

        private void ToAimCamera()
        {
            // Priority 20 against 10 makes Cinemachine take cameras 2 and 3 live while a target is
            // locked.
            this.VirtualCameras[0].Priority = 10;
            this.VirtualCameras[1].Priority = 10;
            this.VirtualCameras[2].Priority = 20;
            this.VirtualCameras[3].Priority = 20;
        }

        private void ToPlayCamera()
        {
            // The reverse split makes cameras 0 and 1 the live pair.
            this.VirtualCameras[0].Priority = 20;
            this.VirtualCameras[1].Priority = 20;
            this.VirtualCameras[2].Priority = 10;
            this.VirtualCameras[3].Priority = 10;
        }

        #endregion

        public void AddDamage(DamageSendere damage, GameObject from)
        {
            // Subtracts the hit's Quantity from DamagePoint.
            DamagePoint -= damage.Quantity;
        }
    }
}
