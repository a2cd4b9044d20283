/*
 * Puts a seeking monster in a fresh host, once with the warrior at x = -3 and once at x = 3, and
 * checks that the two runs end as mirror images.
 */
using UnityEngine;
using Xunit;

public class SeekingTests
{
    [Fact]
    public void MonsterApproachesAWarriorOnEitherSideAlike()
    {
        float[] distances = new float[2];
        for (int side = 0; side < 2; side++)
        {
            Host.Reset();
            OAGameManager game = new GameObject("OAGameManager").AddComponent<OAGameManager>();
            game.m_Warrior = new GameObject("Warrior");
            game.m_Warrior.transform.position = new Vector3(side == 0 ? -3 : 3, 0, 5);
            AI_SeekingScript monster = new GameObject("Monster").AddComponent<AI_SeekingScript>();

            // After ten seconds the monster should be 2.6 to 3.6 units away and face the warrior;
            // a dot product above 0.7 means within about 46 degrees.
            Play.Frames(600);
            Vector3 toWarrior = game.m_Warrior.transform.position - monster.transform.position;
            distances[side] = toWarrior.magnitude;
            Assert.InRange(distances[side], 2.6f, 3.6f);
            Assert.True(Vector3.Dot(toWarrior.normalized, monster.transform.forward) > 0.7f);
        }
        // Both sides must end equally far away, within 0.01.
        Assert.Equal(distances[0], distances[1], 0.01f);
    }
}
