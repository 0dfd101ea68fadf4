/*
 * Drives the player through the mouse axes and buttons. Mouse writes MouseX and MouseY into the
 * engine loop's axis table and runs frames. Circle turns that vector around to charge roll, while
 * Aim and Throw build on Mouse and held buttons. The tests then read the controller's RollAngle
 * and rigidbody, the ring angles, the tagged sights, the time scale, the cameras and the scene
 * objects.
 */
using System.Linq;
using Cinemachine;
using Game.GameSystem;
using Game.MeshMaker;
using Game.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 9 to 14: the player, driven by the mouse and buttons.</summary>
    public class PlayerTests
    {
        static PlayerControler Player => Engine.Find<PlayerControler>("Player");

        /// <summary>
        /// Returns each child's Angle under "Rings", in child order.
        /// </summary>
        static float[] Rings() =>
            GameObject.Find("Rings").transform.Cast<Transform>().Select(r => r.GetComponent<DonutMesh>().Angle).ToArray();

        /// <summary>
        /// Circles the mouse, by default clockwise a twelfth of a turn a frame, and returns the
        /// largest roll on the way.
        /// </summary>
        static float Circle(float seconds, float turn = -30, float size = 16)
        {
            // Tracks the largest absolute roll seen on any frame.
            float largest = 0;
            // Runs one step per frame, so 1.5 s is 90 steps.
            for (int frame = 0; frame < seconds / Engine.Frame; frame++)
            {
                // At the default of -30 degrees a frame, the mouse vector of length size goes
                // round clockwise once every 12 frames, five turns a second.
                float angle = frame * turn * Mathf.Deg2Rad;
                Mouse(size * Mathf.Cos(angle), size * Mathf.Sin(angle), Engine.Frame);
                largest = System.Math.Max(largest, Mathf.Abs(Player.RollAngle));
            }
            // Zeroes the axes without running a frame, so whatever comes next starts with the
            // mouse still.
            Mouse(0, 0, 0);
            return largest;
        }

        static void Mouse(float x, float y, float seconds)
        {
            EngineLoop.Axes["MouseX"] = x;
            EngineLoop.Axes["MouseY"] = y;
            // The values stay in the table for every frame of the run until they are overwritten.
            Engine.Run(seconds);
        }

        /// <summary>Moves the mouse one way until the aim follows it, then stops.</summary>
        static void Aim(float mouseX, float mouseY)
        {
            // 0.6 s of steady motion, 36 frames, then the mouse stops.
            Mouse(mouseX, mouseY, 0.6f);
            Mouse(0, 0, 0);
        }

        static void Throw(float mouseX, float mouseY)
        {
            Aim(mouseX, mouseY);
            // Holding Mouse1 for 0.3 s aims a stone, and releasing it throws.
            Engine.Hold(KeyCode.Mouse1, 0.3f);
            Engine.Release(KeyCode.Mouse1);
        }

        [Fact]
        public void CirclingTheMouseChargesTheRollFillsTheRingsAndRollsTheBallRight()
        {
            Engine.Load("Stage1");
            Circle(1.5f);

            // Clockwise circling gives a positive roll above two turns. The cap on spin becomes
            // 1080 degrees a second, and a negative z spin rolls the ball right along the ground
            // at height 1.5.
            Assert.True(Player.RollAngle > 720);
            Assert.Equal(0, Rings()[0]);
            Assert.All(Rings().Skip(1), angle => Assert.NotEqual(0, angle));
            Assert.Equal(1080 * Mathf.Deg2Rad, Player.Rb.maxAngularVelocity, 4);
            Assert.True(Player.Rb.angularVelocity.z < 0);
            Assert.True(Player.transform.position.x > 1);
            Assert.Equal(1.5f, Player.transform.position.y, 2);
        }

        [Fact]
        public void CirclingTheOtherWayIsCappedAtTheSameRoll()
        {
            Engine.Load("Stage1");
            // Counter-clockwise steps of 45 degrees at size 64 peak at exactly 1080, the same cap,
            // and the roll turns negative this way.
            Assert.Equal(1080, Circle(1, 45, 64));
            Assert.True(Player.RollAngle < 0);
        }

        [Fact]
        public void TheRollLevelStepsBackDownAsTheSpinUsesTheRoll()
        {
            Engine.Load("Stage1");
            Circle(1.5f);
            // Three seconds without input let the spin use up roll until it is below one turn. The
            // cap on spin drops back to 360 degrees a second.
            Engine.Run(3);
            Assert.True(Mathf.Abs(Player.RollAngle) < 360);
            Assert.Equal(360 * Mathf.Deg2Rad, Player.Rb.maxAngularVelocity, 4);
        }

        [Fact]
        public void TheRingsSplitAnAngleByWholeTurns()
        {
            Engine.Load("Stage1");
            var display = GameObject.Find("Rings").GetComponent<DeltaDisplay>();

            // 450 is one whole turn plus 90 degrees, and -450 gives the same split with the signs
            // flipped. 1200 ends with only the third ring full at 360.
            display.ChangeDispAngle(450);
            Assert.Equal(new float[] { -270, 90, 0 }, Rings());
            display.ChangeDispAngle(-450);
            Assert.Equal(new float[] { 270, -90, 0 }, Rings());
            display.ChangeDispAngle(1200);
            Assert.Equal(new float[] { 0, 0, 360 }, Rings());

            display.ChangeDispAngle(100);
            // A 100-degree ring has 20 vertices and 54 triangle indices, which is 9 segments of
            // two triangles each.
            var mesh = display.Meshes[0].MyMesh;
            Assert.Equal(20, mesh.vertices.Length);
            Assert.Equal(9 * 6, mesh.triangles.Length);
        }

        [Fact]
        public void HoldingMouse0AimsWithSightsAndReleasingJumps()
        {
            Engine.Load("Stage1");
            // Aiming up and right, then holding Mouse0, shows sights and slows time to 0.2.
            // Releasing removes them, restores time, presses the ball's blend shape and lifts it
            // above 2.5 within 0.3 s.
            Aim(0.3f, 1);
            Engine.Hold(KeyCode.Mouse0, 0.3f);
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Sight"));
            Assert.Equal(0.2f, Time.timeScale);

            Engine.Release(KeyCode.Mouse0);
            Assert.Empty(GameObject.FindGameObjectsWithTag("Sight"));
            Assert.Equal(1, Time.timeScale);
            Assert.True(Player.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0) > 0);
            Engine.Run(0.3f);
            Assert.True(Player.transform.position.y > 2.5f);
        }

        [Fact]
        public void AJumpToTheLeftIsAsNarrowAsOneToTheRight()
        {
            Engine.Load("Stage1");
            Aim(-1, 0.3f);
            Engine.Hold(KeyCode.Mouse0, 0.3f);
            // Velocity is sampled before the release, so the check measures only the jump's change
            // in x.
            var before = Player.Rb.velocity.x;
            Engine.Release(KeyCode.Mouse0);
            Assert.InRange(Player.Rb.velocity.x - before, -7.5f, -6.5f);
        }

        [Fact]
        public void AStraightStoneLockedOnTheEnemyDestroysIt()
        {
            Engine.Load("Stage1");
            // This aim puts the target exactly on the enemy, and holding Mouse1 raises AimCamera1
            // to priority 20.
            Aim(1, 0.44f);
            Engine.Hold(KeyCode.Mouse1, 0.3f);
            Assert.Equal(GameObject.Find("Enemy").transform.position, GameObject.Find("Target").transform.position);
            Assert.Equal(20, Engine.Find<CinemachineVirtualCamera>("AimCamera1").Priority);

            // Within 0.5 s of release the stone destroys the enemy, leaving an explosion and a
            // playing hit effect.
            Engine.Release(KeyCode.Mouse1, 0.5f);
            Assert.Null(GameObject.Find("Enemy"));
            Assert.NotNull(GameObject.Find("Explosion(Clone)"));
            Assert.True(GameObject.Find("HitVfx(Clone)").GetComponent<UnityEngine.Experimental.VFX.VisualEffect>().isPlaying);
        }

        [Fact]
        public void TwoHomingStonesDestroyTheBlock()
        {
            Engine.Load("Stage2");
            // In Stage2 the first throw leaves the block standing. The second throw, with the
            // mouse still, destroys it, which fits the block needing two stone hits.
            Throw(-1, 0.44f);
            Engine.Run(1);
            Assert.NotNull(GameObject.Find("Block"));
            Throw(0, 0);
            Engine.Run(1);
            Assert.Null(GameObject.Find("Block"));
        }

        [Fact]
        public void FallingBelowZeroRespawnsAtTheLastCheckpoint()
        {
            Engine.Load("Stage1");
            // Below zero with no checkpoint passed, the ball returns to (0, 1.5) after one frame.
            Player.transform.position = new Vector3(5, -1, 0);
            Engine.Run(Engine.Frame);
            Assert.Equal(new Vector3(0, 1.5f, 0), Player.transform.position);

            Player.transform.position = new Vector3(15, 1.5f, 0);
            // 0.1 s at x 15 records a checkpoint. The fall then returns the ball to (15, 2) with
            // its velocity cleared.
            Engine.Run(0.1f);
            Player.transform.position = new Vector3(15, -1, 0);
            Player.Rb.velocity = new Vector3(3, -5, 0);
            Engine.Run(Engine.Frame);
            Assert.Equal(new Vector3(15, 2, 0), Player.transform.position);
            Assert.Equal(Vector3.zero, Player.Rb.velocity);
        }

        [Fact]
        public void TheFootKnowsWhenTheBallIsOnTheGround()
        {
            Engine.Load("Stage1");
            // After 0.1 s at rest, the foot reports the ground with NormalDirection 0. Lifted to
            // height 10, it reports no ground.
            Engine.Run(0.1f);
            var foot = Engine.Find<PlayerTriggerControler>("Foot");
            Assert.True(foot.OnGround);
            Assert.Equal(0, foot.NormalDirection);

            Player.transform.position = new Vector3(0, 10, 0);
            Engine.Run(0.1f);
            Assert.False(foot.OnGround);
        }

        [Fact]
        public void DamageTakesOneLifeIconAway()
        {
            Engine.Load("Stage1");
            Engine.Run(0.1f);
            // The player starts with three life icons; one point of damage leaves two.
            Assert.Equal(3, GameObject.Find("Life").transform.childCount);

            Player.AddDamage(new DamageSendere(1, DamageType.normal), null);
            Engine.Run(0.1f);
            Assert.Equal(2, GameObject.Find("Life").transform.childCount);
        }
    }
}
