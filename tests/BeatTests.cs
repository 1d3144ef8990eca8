/*
 * Checks the music clock over 110 frames. The true-beat flag must fire exactly four times, half a
 * second apart. The beat flag must be on within 0.13 of every true beat and off beyond 0.17.
 * Between two SetEasyMode calls, the beat flag must hold on every frame.
 */
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;

public class BeatTests : GameTest
{
    [Test]
    public void TheBeatClockMarksEachBeatOnceAndOpensAWindowAroundIt()
    {
        Start("SampleScene");
        var trueBeats = new List<float>();
        var beat = new List<(float time, bool on)>();
        for (int frame = 0; frame < 110; frame++)
        {
            Host.Step();
            if (MusicManager.getTrueBeat()) trueBeats.Add(Host.Now);
            beat.Add((Host.Now, MusicManager.getBeat()));
        }
        Assert.That(trueBeats.Count, Is.EqualTo(4), string.Join(",", trueBeats));
        for (int i = 1; i < trueBeats.Count; i++) Assert.That(trueBeats[i] - trueBeats[i - 1], Is.EqualTo(0.5f).Within(0.001f), string.Join(",", trueBeats));
        foreach (var (time, on) in beat)
        {
            float nearest = float.MaxValue;
            foreach (float b in trueBeats) nearest = Mathf.Min(nearest, System.Math.Abs(time - b));
            if (nearest < 0.13f) Assert.That(on, Is.True, "in the window at " + time);
            // Frames 0.13 to 0.17 from a beat are left unchecked, and so are frames more than 0.2
            // before the first true beat.
            if (nearest > 0.17f && time > trueBeats[0] - 0.2f) Assert.That(on, Is.False, "between beats at " + time);
        }

        Host.Find("Music").GetComponent<MusicManager>().SetEasyMode();
        bool always = true;
        for (int frame = 0; frame < 50; frame++)
        {
            Host.Step();
            // Stays true only if all 50 frames report a beat.
            always &= MusicManager.getBeat();
        }
        Host.Find("Music").GetComponent<MusicManager>().SetEasyMode();
        Assert.That(always, Is.True);
    }
}
