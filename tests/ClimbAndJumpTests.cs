using UnityEngine;
using Xunit;

public class ClimbAndJumpTests
{
	public ClimbAndJumpTests() => Scene.New();

	[Fact]
	public void StickUpWhileHangingClimbsOntoTheLedgesTopAndSwitchesTheScriptsBack()
	{
		Scene.Wall();
		LedgeClimbController character = Scene.Character(new Vector3(3, 1.8f, 0.5f));
		Walking walking = character.gameObject.AddComponent<Walking>();
		character.scriptsToDisableOnGrab = new[] { "Walking" };
		Scene.Play(0, 1, 5);
		Scene.Play(0, 0, 5);
		bool walkingWhileHanging = walking.enabled;

		Scene.Play(0, 1, 60);
		Scene.Play(0, 0, 20);

		Assert.False(walkingWhileHanging);
		Assert.True(walking.enabled);
		Assert.Equal(3, character.transform.position.y, 3);
		Assert.InRange(character.transform.position.z, 1.5f, 2);
	}

	class Walking : MonoBehaviour
	{
	}

	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 0)]
	public void FromTheGroundAWallAsHighAsTheHandsIsClimbedWhereAllowed(bool allowClimbingOverLedgesIfOnGround, float height)
	{
		Scene.Wall(top: 2);
		LedgeClimbController character = Scene.Character(new Vector3(3, 0, 0.5f));
		character.climbingDetectors.allowClimbingOverLedgesIfOnGround = allowClimbingOverLedgesIfOnGround;

		Scene.Play(0, 1, 60);

		Assert.Equal(height, character.transform.position.y, 3);
	}

	[Fact]
	public void ABlockWhereTheHeadWouldGoStopsTheClimb()
	{
		Scene.Wall();
		Scene.Box(new Vector3(2, 3.5f, 0), new Vector3(4, 4, 1));
		LedgeClimbController character = Scene.Hanging();

		Scene.Play(0, 1, 60);

		Assert.Equal(new Vector3(3, 1, 0.5f), character.transform.position);
	}

	// A floor 4 high whose edge is right in front of the character
	static LedgeClimbController AtTheEdgeOfAHighFloor()
	{
		Scene.Box(new Vector3(-5, 0, -10), new Vector3(5, 4, 0));
		return Scene.Character(new Vector3(0, 4, -0.1f));
	}

	[Fact]
	public void PushingHardTowardTheEdgeJumpsOffAndLandsOnTheGroundBelow()
	{
		LedgeClimbController character = AtTheEdgeOfAHighFloor();

		Scene.Play(0, 1, 100);

		Assert.InRange(character.transform.position.y, -0.3f, 0);
		Assert.True(character.transform.position.z > 1);
	}

	[Theory]
	[InlineData(true, 0.5f, false)]
	[InlineData(false, 1, false)]
	[InlineData(true, 1, true)]
	public void NoJumpOffForAWeakPushWhereNotAllowedOrWhereTheFloorGoesOn(bool allowJumpingOffLedges, float push, bool floorGoesOn)
	{
		LedgeClimbController character = AtTheEdgeOfAHighFloor();
		character.walkingOffLedgeDetectors.allowJumpingOffLedges = allowJumpingOffLedges;
		if (floorGoesOn) Scene.Box(new Vector3(-5, 0, 0), new Vector3(5, 4, 10));

		Scene.Play(0, push, 100);

		Assert.Equal(new Vector3(0, 4, -0.1f), character.transform.position);
	}
}
