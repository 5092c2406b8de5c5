using System.IO;
using ControlFreak2;
using UnityEngine;
using Xunit;

public class GrabTests
{
	public GrabTests() => Scene.New();

	[Fact]
	public void CharacterControllerGrabsTheLedgeAndHangsWithItsHandsAtTheTop()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Hanging();

		Scene.Play(0, 0, 100);

		Assert.Equal(new Vector3(3, 1, 0.5f), character.transform.position);
	}

	[Fact]
	public void FallingRigidbodyGrabsTheLedgeAndDoesNotFall()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Character(new Vector3(3, 4, 0.5f), rigidbody: true);

		Scene.Play(0, 1, 50);
		Scene.Play(0, 0, 100);

		Assert.Equal(new Vector3(3, 1, 0.5f), character.transform.position);
	}

	[Fact]
	public void NoGrabWithTheStickAtRestOrWithTheFloorTooCloseBelow()
	{
		Scene.Wall();
		Scene.Wall(fromX: 10, toX: 16, top: 2.3f);
		LedgeClimbController atRest = Scene.Character(new Vector3(3, 1.8f, 0.5f));
		LedgeClimbController lowLedge = Scene.Character(new Vector3(13, 1.1f, 0.5f));

		Scene.Play(0, 0, 10);
		Assert.Equal(1.8f, atRest.transform.position.y);
		Object.Destroy(atRest.gameObject);
		Scene.Play(0, 1, 10);

		Assert.Equal(1.1f, lowLedge.transform.position.y);
	}

	[Fact]
	public void JumpLetsGoAndPushesTheCharacterAwayFromTheWall()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Hanging();

		CF2Input.PressButton("Jump");
		Scene.Play(0, 0, 20);

		Assert.True(character.transform.position.z < 0.2f);
	}

	[Fact]
	public void ScriptsAreSwitchedWhileHangingAndAMissingOneIsReportedOnce()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Character(new Vector3(3, 1.8f, 0.5f));
		Walking walking = character.gameObject.AddComponent<Walking>();
		Gliding gliding = character.gameObject.AddComponent<Gliding>();
		gliding.enabled = false;
		character.scriptsToDisableOnGrab = new[] { "Walking", "Missing" };
		character.scriptsToEnableOnGrab = new[] { "Gliding" };
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);

		Scene.Play(0, 1, 5);
		Scene.Play(0, 0, 100);
		System.Console.SetOut(console);
		bool walkingWhileHanging = walking.enabled, glidingWhileHanging = gliding.enabled;
		CF2Input.PressButton("Jump");
		Scene.Play(0, 0, 1);

		Assert.False(walkingWhileHanging);
		Assert.True(glidingWhileHanging);
		Assert.Single(log.ToString().Split('\n'), line => line.Contains("\"Missing\""));
		Assert.True(walking.enabled);
		Assert.False(gliding.enabled);
	}

	class Walking : MonoBehaviour
	{
	}

	class Gliding : MonoBehaviour
	{
	}
}
