/*
 * Drives the main menu and level 4 through the scripted game harness and checks that scene effects
 * reach the state their scripts produce. Each test starts a scene, advances it with "wait" and
 * "message" commands through Game.Do, then reads objects and components back with Game.Find and
 * Game.Get. Values set on animation controls are expected to appear on sprites, and timed steps
 * are checked only after enough waiting has passed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneEffectsTests
{
    [Fact]
    public void TheMenuEffectsDoWhatTheirScriptsSay()
    {
        Game.Start("MainMenu");
        Game.Do("wait 0.1");
        Assert.True(Game.Find("CloudGenerator").activeSelf);
        // The corner code must sit at the screen's top-left corner converted to world space,
        // compared to three decimal places.
        Assert.Equal(Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).x, Game.Find("CodeTopLeft").transform.position.x, 3);
        uint id = (uint)SystemInfo.deviceUniqueIdentifier.GetHashCode();
        // The red channel should hold bits 16 to 23 of the hashed device id, so an id of
        // 0x00AB1234 gives r = 0xAB.
        Assert.Equal((byte)(id >> 16), ((Color32)Game.Get<tk2dSprite>("CodeTopLeft").color).r);
        Assert.NotNull(Game.Find("Background").GetComponent<Renderer>().material.mainTexture);
        var clouds = Game.Get<ParticleSystem>("CloudParticles");
        // Emission rate is expected to be twice the renderer's width, so a width of 3.5 gives a
        // rate of 7.
        Assert.Equal(Game.Get<ParticleSystemRenderer>("CloudParticles").bounds.size.x * 2, clouds.emissionRate);

        // These control values are set before the wait so that the sprite checks below show that
        // the controls push them onto the sprites.
        Game.Get<AnimationControlColor>("TitleGlow").A = 0.3f;
        Game.Get<AnimationControlScale>("Title").ScaleY = 2;
        float cloudX = Game.Find("Cloud1").transform.position.x;
        Assert.False(Game.Find("SecretButton").GetComponent<Collider>().enabled);
        Game.Do("wait 5");
        Assert.Equal(0.3f, Game.Get<tk2dSprite>("TitleGlow").color.a);
        Assert.Equal(2, Game.Get<tk2dSprite>("Title").scale.y);
        // The cloud should drift 0.5 units per second to the right, so 5 seconds adds 2.5 to its
        // x, checked to one decimal.
        Assert.Equal(cloudX + 0.5f * 5, Game.Find("Cloud1").transform.position.x, 1);
        Assert.NotNull(Game.Find("Cloud(Clone)"));
        // After 5 seconds the snow controller is expected to be disabled, the sparkle gone and the
        // secret button's collider enabled.
        Assert.False(Game.Get<SnowController>("Snow").enabled);
        Assert.Null(Game.Find("Sparkle"));
        Assert.True(Game.Find("SecretButton").GetComponent<Collider>().enabled);
        Assert.NotEqual(0, Game.Find("Snowflake").transform.eulerAngles.z);
        Game.Do("message Snowflake DestroyEffect", "wait 0.1");
        Assert.Null(Game.Find("Snowflake"));
    }

    [Fact]
    public void TheFinishStarShinesAndTheControlMarkStaysUpright()
    {
        Game.StartLevel(4);
        Game.Find("FinishWindow").SetActive(true);
        Game.Find("FinishWindow/Star1").SetActive(true);
        Game.Do("message FinishWindow/Star1 ShowStar", "message FinishWindow/Star1 BlowEffect", "wait 0.1");
        Assert.True(Game.Get<Animation>("FinishWindow/Star1").isPlaying);
        Assert.True(Game.Find("FinishWindow/Star1/StarEffect").activeSelf);
        Assert.Contains(Engine.Objects, g => g.name == "StarBlowEffect(Clone)");
        Assert.Contains("StarBlow", Engine.Sounds);

        Game.Do("message Santa PickupControl", "wait 0.1");
        var mark = Game.Find("MarkPivot");
        Assert.True(mark.activeSelf);
        // The mark is tilted 30 degrees by hand and must be back at zero after 0.1 seconds.
        mark.transform.rotation = Quaternion.Euler(0, 0, 30);
        Game.Do("wait 0.1");
        Assert.Equal(0, mark.transform.eulerAngles.z);
    }
}
