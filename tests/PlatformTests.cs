using System;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	public PlatformTests() => Scene.New();

	// A character riding with either platform component, and a tagged platform whose top is a ledge
	static LedgeClimbController Rider(Type riding, Vector3 feet, out GameObject platform)
	{
		platform = Scene.Wall(fromX: 0, toX: 6, top: 3, tag: "MovingPlatform");
		LedgeClimbController character = Scene.Character(feet);
		if (riding == typeof(PlayerController)) character.gameObject.AddComponent<PlayerController>();
		else character.gameObject.AddComponent<MovingPlatformController_Standalone>();
		return character;
	}

	[Theory]
	[InlineData(typeof(PlayerController))]
	[InlineData(typeof(MovingPlatformController_Standalone))]
	public void StandingOnAPlatformTheCharacterRidesUnderAHolder(Type riding)
	{
		LedgeClimbController character = Rider(riding, new Vector3(3, 3, 1.5f), out GameObject platform);

		Scene.Play(0, 0, 2);
		platform.transform.position += new Vector3(2, 0, 0);
		Scene.Play(0, 0, 2);

		Assert.Equal(platform.transform, character.transform.parent.parent);
		Assert.Equal(new Vector3(5, 3, 1.5f), character.transform.position);
	}

	[Theory]
	[InlineData(typeof(PlayerController))]
	[InlineData(typeof(MovingPlatformController_Standalone))]
	public void GrabbingALedgeElsewhereLeavesThePlatformForTheOldParent(Type riding)
	{
		LedgeClimbController character = Rider(riding, new Vector3(3, 3, 1.5f), out GameObject platform);
		GameObject oldParent = new GameObject("Old parent");
		character.transform.parent = oldParent.transform;
		Scene.Wall(fromX: 10, toX: 16);
		Scene.Play(0, 0, 2);
		GameObject holder = character.transform.parent.gameObject;

		character.transform.position = new Vector3(13, 1.8f, 0.5f);
		Scene.Play(0, 0, 1);
		Scene.Play(0, 1, 5);

		Assert.Equal(1, character.transform.position.y, 3);
		Assert.Equal(oldParent.transform, character.transform.parent);
		Assert.True(holder == null);
	}

	[Theory]
	[InlineData(typeof(PlayerController))]
	[InlineData(typeof(MovingPlatformController_Standalone))]
	public void HangingFromThePlatformsLedgeKeepsTheCharacterOnIt(Type riding)
	{
		LedgeClimbController character = Rider(riding, new Vector3(3, 1.8f, 0.5f), out GameObject platform);

		Scene.Play(0, 1, 5);
		Scene.Play(0, 0, 20);

		Assert.Equal(1, character.transform.position.y, 3);
		Assert.Equal(platform.transform, character.transform.parent.parent);
	}

	[Theory]
	[InlineData(typeof(PlayerController))]
	[InlineData(typeof(MovingPlatformController_Standalone))]
	public void AWallRightBehindTheCharacterHangingFromThePlatformMakesItLetGo(Type riding)
	{
		LedgeClimbController character = Rider(riding, new Vector3(3, 1.8f, 0.5f), out GameObject platform);
		Scene.Play(0, 1, 5);
		Scene.Play(0, 0, 5);
		GameObject holder = character.transform.parent.gameObject;

		Scene.Box(new Vector3(0, 0, -1), new Vector3(6, 4, -0.3f));
		Scene.Play(0, 0, 5);

		Assert.Null(character.transform.parent);
		Assert.True(holder == null);
	}

	[Fact]
	public void AClimbableWallInFrontIsNotGrabbedAsALedge()
	{
		GameObject wall = Scene.Wall();
		LedgeClimbController character = Scene.Character(new Vector3(3, 1.8f, 0.5f));
		character.gameObject.AddComponent<PlayerController>();
		wall.tag = "ClimbableWall";

		Scene.Play(0, 1, 5);
		float climbable = character.transform.position.y;
		wall.tag = "Untagged";
		Scene.Play(0, 1, 5);

		Assert.Equal(1.8f, climbable);
		Assert.Equal(1, character.transform.position.y, 3);
	}
}
