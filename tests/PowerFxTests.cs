/*
 * Drives a power effect emitter through simulated frames and checks how it splits an emitted
 * amount among star particles. Emitting logs a pop sound at once. Each star then hands its share
 * to both callbacks when it collapses, and the last star gets the remainder. Once every star is
 * done the emitter destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerFxTests
{
    [Fact]
    public void StarsGrowThenCollapseInTurnHandingOnTheirSharesAndTheEmitterGoes()
    {
        using (GameRun run = new GameRun("InstantTennisMenuGameMode"))
        {
            // The template star sits under an inactive parent, so the prefab object itself never
            // updates and only its clones take part.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject star = new GameObject("Star");
            star.transform.parent = prefabs.transform;
            star.AddComponent<PowerFxParticle>();
            PowerFxEmitter emitter = new GameObject("Emitter").AddComponent<PowerFxEmitter>();
            emitter.particlePrefab = star;

            List<float> first = new List<float>();
            List<float> second = new List<float>();
            // With shares of 5, an amount of 12 becomes two full stars of 5 and a last star of 2.
            emitter.Emit(12f, emitter.transform, first.Add, second.Add);
            Assert.Contains("[sound] SFX_Star_Pop", run.Output);

            // Eight frames in, the stars are still growing and nothing has been handed on yet.
            run.Frames(8);
            Assert.Empty(first);
            // The loop ends early once the emitter is destroyed, because a destroyed Unity object
            // converts to false, and 30 frames is the cap.
            for (int i = 0; i < 30 && emitter; i++)
            {
                run.Frames(1);
            }
            Assert.Equal(new[] { 5f, 5f, 2f }, first);
            // Both callbacks get the same shares in the same order.
            Assert.Equal(first, second);
            Assert.False(emitter);

            // An exact multiple of a star's share fills every star.
            PowerFxEmitter exact = new GameObject("Emitter").AddComponent<PowerFxEmitter>();
            exact.particlePrefab = star;
            List<float> shares = new List<float>();
            // A null second callback shows that only the first one is needed.
            exact.Emit(10f, exact.transform, shares.Add, null);
            for (int i = 0; i < 40 && exact; i++)
            {
                run.Frames(1);
            }
            Assert.Equal(new[] { 5f, 5f }, shares);
        }
    }
}
