/*
 * Xunit facts that each check one small scene component after RunTests.Run(). They cover input
 * turning the character and driving its animator, the background sprites moving with a position,
 * the camera following its target, the roots that outlive a scene change, a pose's JSON round trip
 * and a collider's gizmo text. Most facts change some state, step one frame with Engine.RunFrame
 * at Play.Frame, and then read the result.
 */
using Anima2D;
using UnityEngine;
using Xunit;

/// <summary>
/// The small components on the host's "main" scene.
/// </summary>
public class ComponentTests
{
	[Fact]
	public void CharacterMotion()
	{
		RunTests.Run();
		var chan = Play.Find("UnityChan").transform;
		var animator = chan.GetComponent<Animator>();
		// A negative axis turns the character to face left, and Forward gets the size of the axis,
		// 0.5, not its sign.
		Input.SetAxis("Horizontal", -0.5f);
		Engine.RunFrame(Play.Frame);
		Assert.True(chan.right == Vector3.left);
		Assert.Equal(0.5f, animator.GetFloat("Forward"));
		// With zero input the last facing is kept, so the character still faces left while Forward
		// drops to 0.
		Input.SetAxis("Horizontal", 0);
		Engine.RunFrame(Play.Frame);
		Assert.True(chan.right == Vector3.left);
		Assert.Equal(0, animator.GetFloat("Forward"));
		Input.SetAxis("Horizontal", 1);
		Engine.RunFrame(Play.Frame);
		Assert.True(chan.right == Vector3.right);
		Assert.Equal(1, animator.GetFloat("Forward"));
	}

	[Fact]
	public void EndlessBackground()
	{
		RunTests.Run();
		var cycle = Play.Get<SpriteCycle>("Background");
		float X(int i) => cycle.spriteRenderers[i].transform.localPosition.x;
		// Each expected pair keeps the two sprites 4 apart, modulo 8, as the position moves: 0 and
		// 4, then 5 and 1, then 3 and -1.
		Assert.Equal((0f, 4f), (X(0), X(1)));
		cycle.position = 5;
		Assert.Equal((5f, 1f), (X(0), X(1)));
		cycle.position = -5;
		Assert.Equal((3f, -1f), (X(0), X(1)));
		cycle.offset = 0.5f;
		cycle.transform.localScale = new Vector3(2, 2, 2);
		cycle.position = 10;
		Assert.Equal((1f, -3f), (X(0), X(1)));
	}

	[Fact]
	public void Follow()
	{
		RunTests.Run();
		var follow = Play.Get<Follow>("Camera");
		Play.Find("UnityChan").transform.position = new Vector3(3, 0, 0);
		Engine.RunFrame(Play.Frame);
		Assert.True(follow.transform.position == new Vector3(3, 1, -10));
		// With the target cleared, the camera stays at its last place even though the character
		// goes back to the origin.
		follow.target = null;
		Play.Find("UnityChan").transform.position = Vector3.zero;
		Engine.RunFrame(Play.Frame);
		Assert.True(follow.transform.position == new Vector3(3, 1, -10));
	}

	[Fact]
	public void KeptAcrossScenes()
	{
		RunTests.Run();
		var roots = Engine.Roots().ConvertAll(r => r.name);
		Assert.Contains("PainServiceIntegration", roots);
		Assert.Contains("SoundManager", roots);
		Assert.Contains("Canvas", roots);
		Assert.DoesNotContain("Login", roots);
		Assert.DoesNotContain("SettingsManager", roots);
	}

	[Fact]
	public void PoseSerialized()
	{
		const string json = "{\"m_PoseEntries\":[{\"path\":\"Hip/Leg\",\"localPosition\":{\"x\":1,\"y\":2,\"z\":0},"
			+ "\"localRotation\":{\"x\":0,\"y\":0,\"z\":0,\"w\":1},\"localScale\":{\"x\":1,\"y\":1,\"z\":1}}]}";
		var pose = ScriptableObject.CreateInstance<Pose>();
		JsonUtility.FromJsonOverwrite(json, pose);
		// The comparison is on the exact string, so the field order and number format of the JSON
		// output must match the input.
		Assert.Equal(json, JsonUtility.ToJson(pose));
	}

	[Fact]
	public void SpringColliderGizmo()
	{
		RunTests.Run();
		Play.Find("UnityChan").transform.position = new Vector3(1, 2, 3);
		// SendMessage calls OnDrawGizmosSelected by name, and Play.Output catches what the gizmo
		// writes to the console.
		var said = Play.Output(() => Play.Find("UnityChan/SpringCollider").SendMessage("OnDrawGizmosSelected"));
		Assert.Equal("Gizmos: DrawWireSphere center=(1.00, 2.00, 3.00) radius=0.5 color=RGBA(0.000, 1.000, 0.000, 1.000)", said.Trim());
	}
}
