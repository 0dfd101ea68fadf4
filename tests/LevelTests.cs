/*
 * Tests the parts of Stage1 one at a time. Each test loads the scene with cleared save data,
 * places the player directly, sends messages to objects by name and runs a set span of frames. It
 * then checks positions and which objects exist, found by name or by the "Stone" tag.
 */
using Game.Enemy;
using Game.Example;
using Game.GameSystem;
using Game.Gimmick;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 15 to 20: the level's parts.</summary>
    public class LevelTests
    {
        /// <summary>
        /// One point of normal damage, the smallest hit. The enemy and the block tests both use it.
        /// </summary>
        static DamageSendere OnePoint => new DamageSendere(1, DamageType.normal);

        /// <summary>
        /// Compares against z 0 as well, so the object must lie within 0.01 units of (x, y, 0).
        /// </summary>
        static bool Near(Vector3 position, float x, float y) => (position - new Vector3(x, y, 0)).magnitude < 0.01f;

        static float LiftHeight => GameObject.Find("Lift").transform.position.y;

        [Fact]
        public void AnEnemyDiesAtZeroWithAnExplosionThatLastsOneSecond()
        {
            Engine.Load("Stage1");
            // A single point with a null source is enough. After one frame the enemy is gone and
            // an explosion sits at (8, 5).
            Engine.Find<EnemyBase>("Enemy").AddDamage(OnePoint, null);
            Engine.Run(Engine.Frame);
            Assert.Null(GameObject.Find("Enemy"));
            Assert.True(Near(GameObject.Find("Explosion(Clone)").transform.position, 8, 5));

            // 1.1 s leaves a margin past the explosion's one-second life.
            Engine.Run(1.1f);
            Assert.Null(GameObject.Find("Explosion(Clone)"));
        }

        [Fact]
        public void TheBlockTakesDamageOnlyFromStones()
        {
            Engine.Load("Stage1");
            var block = Engine.Find<ObstacleBlock>("Block");
            var ground = GameObject.Find("Ground");
            var stone = GameObject.FindGameObjectsWithTag("Stone")[0];

            // Two hits from the ground still leave DamagePoint at 2. A hit from a stone lowers it
            // by one.
            block.AddDamage(OnePoint, ground);
            block.AddDamage(OnePoint, ground);
            Assert.Equal(2, block.DamagePoint);

            block.AddDamage(OnePoint, stone);
            Assert.Equal(1, block.DamagePoint);
            block.AddDamage(OnePoint, stone);
            // The block is only removed after a frame has run.
            Engine.Run(Engine.Frame);
            Assert.Null(GameObject.Find("Block"));
        }

        [Fact]
        public void TheJumpPlateBouncesThePlayerAndPressesItsBlendShape()
        {
            Engine.Load("Stage1");
            var player = GameObject.Find("Player");
            var plate = Engine.Find<SkinnedMeshRenderer>("JumpPlate");
            // Dropping the player onto the plate at x 20 for three frames gives an upward velocity
            // of 11 to 12 and a pressed blend shape. A further 0.2 s releases the shape and
            // carries the ball above 3.5.
            player.transform.position = new Vector3(20, 1.55f, 0);
            Engine.Run(0.05f);
            Assert.InRange(player.GetComponent<Rigidbody>().velocity.y, 11, 12);
            Assert.True(plate.GetBlendShapeWeight(0) >= 80);

            Engine.Run(0.2f);
            Assert.Equal(0, plate.GetBlendShapeWeight(0));
            Assert.True(player.transform.position.y > 3.5f);
        }

        [Fact]
        public void TheLiftCarriesTheBallMovesStopsReversesAndHoldsStillWhilePaused()
        {
            Engine.Load("Stage1");
            var player = GameObject.Find("Player");
            player.transform.position = new Vector3(25, 1.6f, 0);
            // After 2 s the lift stands near 3.05, and the ball rides 0.5 to 0.6 above it.
            Engine.Run(2);
            Assert.InRange(LiftHeight, 2.95f, 3.15f);
            Assert.InRange(player.transform.position.y - LiftHeight, 0.5f, 0.6f);

            // While stopped, the lift holds its height. Once restarted and reversed, it drops
            // about one unit in a second.
            Engine.Send("Lift", "StopMove");
            Engine.Run(1);
            Assert.InRange(LiftHeight, 2.95f, 3.15f);

            Engine.Send("Lift", "StartMove");
            Engine.Send("Lift", "Reverse");
            Engine.Run(1);
            Assert.InRange(LiftHeight, 1.95f, 2.15f);

            // Escape pauses the stage, so the lift stays put for the whole second the key is
            // released.
            Engine.Hold(KeyCode.Escape);
            Engine.Release(KeyCode.Escape, 1);
            Assert.InRange(LiftHeight, 1.95f, 2.15f);
        }

        [Fact]
        public void TheLiftsTimeIsClampedAtBothEnds()
        {
            Engine.Load("Stage1");
            var lift = Engine.Find<LiftMoveControler>("Lift");
            // The lift's time stops at 4 after 5 s, at height 5.05. Reversed, it runs down to 0 at
            // 1.05, so each end is 1.05 plus the clamped time.
            Engine.Run(5);
            Assert.Equal(4, lift.ElapsedTime);
            Assert.Equal(5.05f, LiftHeight, 3);

            lift.Reverse();
            Engine.Run(5);
            Assert.Equal(0, lift.ElapsedTime);
            Assert.Equal(1.05f, LiftHeight, 3);
        }

        /// <summary>
        /// Counts the stone-tagged objects in the scene at the moment it is read.
        /// </summary>
        static int Stones => GameObject.FindGameObjectsWithTag("Stone").Length;

        /// <summary>Rolls the player onto the spawner's stone and away again.</summary>
        static void PickUpAtTheSpawner()
        {
            // Touches the stone at x -3, then rolls back to x 0, with 0.1 s at each place.
            var player = GameObject.Find("Player");
            player.transform.position = new Vector3(-3, 1.6f, 0);
            Engine.Run(0.1f);
            player.transform.position = new Vector3(0, 1.6f, 0);
            Engine.Run(0.1f);
        }

        [Fact]
        public void TheSpawnersStoneLiesOnTheGroundVanishesOnTouchAndIsReplacedUpToNum()
        {
            Engine.Load("Stage1");
            // After one second, the spawner's stone has settled on the ground at (-3, 1.25).
            Engine.Run(1);
            var stone = GameObject.FindGameObjectsWithTag("Stone")[0];
            Assert.True(Near(stone.transform.position, -3, 1.25f));

            // Going off camera while its stone still lies there spawns none.
            Engine.Send("Spawner", "OnBecameInvisible");
            Assert.Equal(2, Stones);

            PickUpAtTheSpawner();
            // Unity's == treats a destroyed object as null, so this checks the touched stone is
            // gone.
            Assert.True(stone == null);
            // One replacement appears; a second signal does not add another, and the count is back
            // to 2.
            Engine.Send("Spawner", "OnBecameInvisible");
            Engine.Send("Spawner", "OnBecameInvisible");
            Assert.Equal(2, Stones);

            PickUpAtTheSpawner();
            // After the second pickup the spawner's limit is reached, so nothing replaces the
            // stone.
            Engine.Send("Spawner", "OnBecameInvisible");
            Assert.Equal(1, Stones);

            // Setting isInfinit on the spawner lets it spawn again past its limit.
            Scenes.Set(GameObject.Find("Spawner").GetComponent<Game.Stone.ObjectSpawn>(), "isInfinit", true);
            Engine.Send("Spawner", "OnBecameInvisible");
            Assert.Equal(2, Stones);
        }

        [Fact]
        public void TheBlueprintPlacesTheStagesStones()
        {
            Engine.Load("Stage1");
            Engine.Run(1);
            // Besides the spawner's stone, Stage1 starts with a stone at (30, 1.25).
            Assert.Contains(GameObject.FindGameObjectsWithTag("Stone"), s => Near(s.transform.position, 30, 1.25f));
        }
    }
}
