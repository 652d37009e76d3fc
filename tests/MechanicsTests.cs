/*
 * Exercises the level objects and helpers of scenes 1-1 and 1-2: switch, conveyor, trash can,
 * wind, tilt, movers, the killer volume, the light and finger guide, timed effects, the popup
 * panel, the bitmap font loader and the frame-rate and log overlays. Each test advances simulated
 * time with wait, frames or Until and then reads positions, colours, flags and scores. At gives a
 * named object's world position.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Level mechanics, effects, the bitmap font, the debug overlays.</summary>
    public class MechanicsTests : HostTest
    {
        static Vector3 At(string name) { return Find(name).transform.position; }

        [Fact]
        public void TheSwitchLaunchesTheMoverTheTrashCanAndTheConveyorWhichCarriesObjects()
        {
            SavedProgress(1, 2);
            GameHost.Start();
            EnterLevel(1, 2);
            // Before the switch the trash can is hidden and the conveyor still: the crate stays at
            // x 0.
            Assert.False(Shown("TrashCan"));
            Run("hit Crate Conveyor", "wait 1");
            Assert.Equal(0f, At("Crate").x);

            Vector3 rectStart = At("PlatformRect");
            // The switch shows the trash can, starts the conveyor and raises the platform.
            Run("hit TriggerBall Switch");
            Assert.True(Shown("TrashCan"));
            Assert.True(Find("Conveyor").GetComponent<Conveyor>().IsPlay);
            Run("wait 1");
            Assert.True(At("PlatformRect").y > rectStart.y);
            // 0.7 × 0.6 units a second, leftwards.
            Assert.InRange(At("Crate").x, -0.45f, -0.4f);

            // The trash can pays an object's score once.
            int before = GameStatusSingleplayer.instance.LevelScore;
            // Two hits of the same block add its 50 once.
            Run("hit WoodBlock TrashCan", "hit WoodBlock TrashCan");
            Assert.Equal(before + 50, GameStatusSingleplayer.instance.LevelScore);
            Assert.Contains("TrashScorePopup(Clone): +50", Screen());
        }

        [Fact]
        public void WindTiltMoversAndTheKillerVolumeActOnTheLevel()
        {
            SavedProgress(1, 2);
            GameHost.Start();
            EnterLevel(1, 2);
            Run("drag Ball(Clone) 0 600");
            Rigidbody ball = Find("Ball(Clone)").GetComponent<Rigidbody>();
            float vx = ball.velocity.x;
            // Within five frames the wind has raised the ball's x velocity by more than 1.
            Run("hit Ball(Clone) WindArea", "frames 5");
            Assert.True(ball.velocity.x > vx + 1);

            // A tilt of (2, -1, 0) puts the sensor at (20, 10, 0) after nine frames.
            Run("tilt 2 -1 0", "frames 9");
            Assert.Equal(new Vector3(20, 10, 0), At("GravitySensor"));
            // A tilt of -100 is held at -60 on x.
            Run("tilt -100 0 0");
            Assert.Equal(-60f, At("GravitySensor").x);

            // Three seconds from one point to the other, and back.
            Assert.True(Until(() => At("Mover").y >= 2f, 190));
            // It reaches (5, 2, 2), then takes more than 170 frames but fewer than 190 to come
            // back to y 0.
            Assert.Equal(new Vector3(5, 2, 2), At("Mover"));
            Assert.False(Until(() => At("Mover").y <= 0f, 170));
            Assert.True(Until(() => At("Mover").y <= 0f, 20));

            // The killer volume removes the can it touches; the wood block keeps its
            // DynamicObject.
            Run("hit NormalCan Killer");
            Assert.False(Shown("NormalCan"));
            Assert.False(Find("WoodBlock").GetComponent<DynamicObject>() == null);
        }

        [Fact]
        public void TheFingerGuideShowsAfterTheLightsOnLevelOneOneAndStopsOnceABallFalls()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            Light light = Find("Light").GetComponent<Light>();
            // Up to 4 and down to 0 at 6 a second, then up again, where it stays.
            Run("wait 0.6");
            Assert.True(light.intensity > 3);
            Run("wait 0.7");
            Assert.True(light.intensity < 0.5f);
            Run("wait 1.5");
            Assert.Equal(4f, light.intensity);
            // The guide waits after the light cycle: not shown at 2.8 seconds, shown by 5.4.
            Assert.False(Shown("FingerGuideRoot"));
            Run("wait 2.6");
            Assert.True(Shown("FingerGuideRoot"));

            // Once a thrown ball has fallen, EnableFingerGride is cleared and the guide does not
            // return.
            Run("drag Ball(Clone) 0 600", "wait 4");
            Assert.False(FingerGuide.EnableFingerGride);
            Run("wait 10");
            Assert.False(Shown("FingerGuideRoot"));
        }

        [Fact]
        public void EffectsSpinFadeMoveAndDestroyThemselves()
        {
            SavedProgress(1, 2);
            GameHost.Start();
            EnterLevel(1, 2);
            Assert.False(Shown("ScorePopupDestroy"));
            // The spinner turns 100 degrees a second: 50 more after half a second.
            float spin = Find("Spinner").transform.eulerAngles.y;
            Run("wait 0.5");
            Assert.Equal(spin + 50f, Find("Spinner").transform.eulerAngles.y, 0);
            // At half a second the alpha curve is at 0.5 and the score popup has risen to y 1.
            Assert.Equal(0.5f, Find("AlphaCurve").GetComponent<Renderer>().material.color.a, 1);
            Assert.Equal(1f, Find("ScorePopupAnim").transform.position.y, 1);
            Vector3 circler = At("Circler");
            // The circler stays one unit from its centre but its x is no longer 1.
            Assert.Equal(1f, Vector3.Distance(circler, At("CircleCenter")), 3);
            Assert.NotEqual(1f, circler.x);

            Run("wait 1");
            // After 1.5 seconds the linear fade is at 0; the timed object is gone by 2.1 seconds
            // and the particles' alpha by 2.6.
            Assert.Equal(0f, Find("AlphaLinear").GetComponent<Renderer>().material.color.a);
            Assert.True(Shown("TimedDestroy"));
            Run("wait 0.6");
            Assert.False(Shown("TimedDestroy"));
            Run("wait 0.5");
            Assert.True(Find("Particles").GetComponent<ParticleSystem>().startColor.a <= 0);

            // The popup opens to the origin at full scale within 0.3 seconds and closes back to
            // (200, 300, 0).
            Run("tap PopUpOpenBtn", "wait 0.3");
            Assert.Equal(Vector3.zero, Find("PopUpPanel").transform.localPosition);
            Assert.Equal(Vector3.one, Find("PopUpPanel").transform.localScale);
            Run("tap PopUpCloseBtn", "wait 0.3");
            Assert.Equal(new Vector3(200, 300, 0), Find("PopUpPanel").transform.localPosition);
        }

        [Fact]
        public void ABitmapFontGetsOneCharacterEntryPerGlyph()
        {
            GameObject go = new GameObject("Font");
            MyFont font = go.AddComponent<MyFont>();
            font.m_myFont = new Font();
            // The font data is read from digits.fnt next to the test binaries; one step lets the
            // component build the character table.
            font.m_data = new TextAsset("digits", File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Data", "digits.fnt")));
            Simulation.Step();
            CharacterInfo[] info = font.m_myFont.characterInfo;
            // One entry per glyph, with the character codes of the digits 0 to 2.
            Assert.Equal(new[] { 48, 49, 50 }, info.Select(i => i.index));
            CharacterInfo two = info[2];
            // UVs are divided by the 256 by 128 texture; y is flipped from the top, so the height
            // is negative.
            Assert.Equal(32f / 256f, two.uv.x);
            Assert.Equal(1f - 64f / 128f, two.uv.y);
            Assert.Equal(16f / 256f, two.uv.width);
            Assert.Equal(-32f / 128f, two.uv.height);
            Assert.Equal(0f, two.vert.x);
            Assert.Equal(32f, two.vert.height);
            Assert.Equal(17f, two.width);
            Assert.Equal(1f, info[0].vert.x);
        }

        [Fact]
        public void TheOverlaysShowFrameRatesAndTheLog()
        {
            GameHost.Start();
            Run("wait 1");
            string screen = Screen();
            // In a simulated second the overlay shows about 16 ms per frame, 59 rendered frames
            // and 50 fixed updates.
            Assert.Contains("gui:  当前每帧渲染间隔：16.", screen);
            Assert.Contains("FrameText: 59", screen);
            Assert.Contains("FixedText:  50", screen);
            // Reporter takes the line from Debug.Logged and shows it in its window by the next
            // frame.
            Debug.Log("a line for the log viewer");
            Run("frames 1");
            Assert.Contains("gui: a line for the log viewer", Screen());
        }
    }
}
